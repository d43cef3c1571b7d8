/*
 * Bundles the measure types, the interval type, the value interpretation and a From–To time range
 * into one immutable argument.
 */
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

public sealed record MeasuresOnIntervalArg(
   IReadOnlyList<MeasureType> Measures,
   IntervalType IntervalType,
   ValueInterpretation Interpretation,
   DateTimeOffset From,
   DateTimeOffset To
);
