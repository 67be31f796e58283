namespace Saga.draw
{
    /// <summary>
    /// True while a line is being drawn (set by DrawingSprite).
    /// </summary>
    public class FreezeSpriteMoving
    {
        public static bool freeze;
    }
}
