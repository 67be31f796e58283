/*
 * Declares core Spine runtime types: enums for blending, mixing, path-constraint position,
 * rotation and spacing, texture wrap and bone transform modes. It also declares interfaces for
 * updatable constraints, renderer objects and texture loading. IConstraint extends IUpdatable, so
 * every constraint exposes both Update and Order.
 */
using System;

namespace Spine
{
    public enum BlendMode
    {
        Normal = 0,
        Additive = 1,
        Multiply = 2,
        Screen = 3,
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }

    public interface IUpdatable
    {
        void Update();
    }

    public enum MixDirection
    {
        In = 0,
        Out = 1,
    }

    public enum MixPose
    {
        Setup = 0,
        Current = 1,
        CurrentLayered = 2,
    }

    public enum PositionMode
    {
        Fixed = 0,
        Percent = 1,
    }

    public enum RotateMode
    {
        Tangent = 0,
        Chain = 1,
        ChainScale = 2,
    }

    public enum SpacingMode
    {
        Length = 0,
        Fixed = 1,
        Percent = 2,
    }

    /// <summary>
    /// Load receives the AtlasPage and a path; Unload receives the texture back, typed as object.
    /// </summary>
    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2,
    }

    /// <summary>
    /// NoRotationOrReflection is bit 1 and NoScale is bit 2; NoScaleOrReflection 6 is NoScale plus
    /// bit 4, and OnlyTranslation 7 has all three bits set.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
