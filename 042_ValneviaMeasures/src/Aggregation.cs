/*
 * Lists the aggregation kinds; the All and Any groups each offer sum, average, maximum and
 * minimum.
 */
namespace Valnevia.Measures
{
    public enum Aggregation
    {
        None,
        SumAll,
        AvgAll,
        MaxAll,
        MinAll,
        SumAny,
        AvgAny,
        MaxAny,
        MinAny,
        Last,
        First,
    }
}
