/*
 * Option enums for the collider type and for how overlaps are handled in drawing code.
 */
namespace Saga.draw
{
    public enum ColliderTypeChoices
    {
        Polygon_Collider = 0,
        Edge_Collider = 1,
    }

    public enum overlapHandlingChoices
    {
        Follow_The_Edge = 0,
        Cut_After_Collision = 1,
        IgnoreCollision = 2,
        None = 3,
        /// <summary>
        /// Cut_Before_Collision is 4, after None at 3, so the numeric order does not keep the two
        /// cut options together.
        /// </summary>
        Cut_Before_Collision = 4,
    }
}
