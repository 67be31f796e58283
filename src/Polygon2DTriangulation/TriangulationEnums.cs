/*
 * Enums for point orientation, the choice of triangulation algorithm and the triangulation mode.
 */
namespace Polygon2DTriangulation
{
    public enum Orientation
    {
        CW = 0,
        CCW = 1,
        Collinear = 2,
    }

    public enum TriangulationAlgorithm
    {
        /// <summary>
        /// DTSweep is the only algorithm member.
        /// </summary>
        DTSweep = 0,
    }

    public enum TriangulationMode
    {
        Unconstrained = 0,
        Constrained = 1,
        Polygon = 2,
    }
}
