// Stands in for the Spine runtime (Spine, Spine.Unity): the types the game names beside src/Spine/*.cs,
// plain classes. The game only looks the SkeletonAnimation component up; no caller plays on it.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AnimationState
    {
    }

    public class AtlasPage
    {
    }

    public class Event
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
    }
}
