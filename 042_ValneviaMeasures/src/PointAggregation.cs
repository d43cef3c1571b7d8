/*
 * Lists the ways points can be combined, including a recursive mode.
 */
namespace Valnevia.Measures;

public enum PointAggregation
{
    None,
    Recursive,
    Max,
    Min,
    Sum,
    Avg,
    Last,
    First
}
