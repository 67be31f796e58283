/*
 * Shared DragonBones types: enums for action, fade-out, armature, bounding box, display, offset,
 * sorting and tween kinds, and a struct grouping slots for mesh combining. It also declares the
 * IAnimatable interface, tied to a WorldClock, and a generic listener delegate.
 */
using System.Collections.Generic;

namespace DragonBones
{
    public enum ActionType
    {
        Play = 0,
        /// <summary>
        /// Play is 0 but Frame and Sound jump to 10 and 11, so the values are not contiguous and
        /// code must not assume a dense range.
        /// </summary>
        Frame = 10,
        Sound = 11,
    }

    public enum AnimationFadeOutMode
    {
        None = 0,
        SameLayer = 1,
        SameGroup = 2,
        SameLayerAndGroup = 3,
        All = 4,
        Single = 5,
    }

    public enum ArmatureType
    {
        /// <summary>
        /// None is -1, so a default-initialised ArmatureType field holds Armature (0), not None.
        /// </summary>
        None = -1,
        Armature = 0,
        MovieClip = 1,
        Stage = 2,
    }

    public enum BoundingBoxType
    {
        None = -1,
        Rectangle = 0,
        Ellipse = 1,
        Polygon = 2,
    }

    /// <summary>
    /// Groups one proxy slot with the CombineInstance list and the slots for one mesh combine;
    /// copying the struct copies the list references, so copies share the same lists.
    /// </summary>
    public struct CombineMeshInfo
    {
        public UnitySlot proxySlot;
        public List<UnityEngine.CombineInstance> combines;
        public List<UnitySlot> slots;
    }

    public enum DisplayType
    {
        None = -1,
        Image = 0,
        Armature = 1,
        Mesh = 2,
        BoundingBox = 3,
        Path = 4,
    }

    /// <summary>
    /// AdvanceTime takes the elapsed time, and clock holds the WorldClock the object is associated
    /// with.
    /// </summary>
    public interface IAnimatable
    {
        void AdvanceTime(float passedTime);

        WorldClock clock { get; set; }
    }

    /// <summary>
    /// Generic listener that receives an event type string and a payload of type T.
    /// </summary>
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public enum OffsetMode
    {
        None = 0,
        Additive = 1,
        Override = 2,
    }

    /// <summary>
    /// Left 1, Right 2, Top 4 and Bottom 8 are single bits, so they can be OR-ed, e.g. Left|Top =
    /// 5; InSide 0 means no bits are set.
    /// </summary>
    internal enum OutCode
    {
        InSide = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
    }

    public enum SortingMode
    {
        SortByZ = 0,
        SortByOrder = 1,
    }

    internal enum TweenState
    {
        None = 0,
        Once = 1,
        Always = 2,
    }

    public enum TweenType
    {
        None = 0,
        Line = 1,
        Curve = 2,
        QuadIn = 3,
        QuadOut = 4,
        QuadInOut = 5,
    }
}
