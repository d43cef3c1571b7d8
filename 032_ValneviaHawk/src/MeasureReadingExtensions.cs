/*
 * Adds overloads of the measure reading calls that leave out the device id. They pass
 * DeviceId.Self to the IMeasureReading methods and hand on the other arguments unchanged.
 */
using System.Collections.Generic;
using System.Threading;

using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

public static class MeasureReadingExtensions
{
    public static IAsyncEnumerable<MeasureReadResult> ReadMeasuresAsync(this IMeasureReading measureReading,
        IReadOnlyList<MeasureType> measures, IProgress progress, CancellationToken cancellation) =>
        measureReading.ReadMeasuresAsync(DeviceId.Self, measures, progress, cancellation);

    /// <summary>
    /// Returns the callee's stream directly, without awaiting or enumerating it here.
    /// </summary>
    public static IAsyncEnumerable<AggregatedMeasureReadResult> ReadMeasuresOnInterval(
        this IMeasureReading measureReading,
        MeasuresOnIntervalArg request, IProgress progress, CancellationToken cancellation) =>
        measureReading.ReadMeasuresOnInterval(DeviceId.Self, request, progress, cancellation);
}
