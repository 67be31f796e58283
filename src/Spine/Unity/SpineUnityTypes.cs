/*
 * Interfaces let Unity components expose their AnimationState, skeleton component,
 * SkeletonDataAsset, SkeletonRenderer or Skeleton, and ISkeletonAnimation adds three bone-update
 * events. MeshGeneratorBuffers bundles a vertex count and its vertex, UV and color buffers with a
 * MeshGenerator, to be passed to MeshGeneratorDelegate callbacks.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }

    public interface ISkeletonAnimation
    {
        /// <summary>
        /// All three events use UpdateBonesDelegate, so each handler receives an
        /// ISkeletonAnimation.
        /// </summary>
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;

        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }

        Skeleton Skeleton { get; }
    }

    /// <summary>
    /// Passing the struct copies vertexCount, but the three arrays are references, so a handler
    /// that writes into them changes the shared buffers.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
