/*
 * Lists three spline kinds, each pinned to a fixed integer value.
 */
namespace Lean
{
    public enum LeanSplineType
    {
        Linear = 0,
        Cubic = 1,
        Hermite = 2,
    }
}
