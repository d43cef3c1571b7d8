using System.Collections.Generic;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

/// <summary>
/// Чтение измерений с устройства
/// </summary>
public interface IMeasureReading
{
    /// <summary>
    /// Чтение текущих измерений контроллера
    /// </summary>
    IAsyncEnumerable<MeasureReadResult> ReadMeasuresAsync(DeviceId deviceId, IReadOnlyList<MeasureType> measures, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Чтение измерений контроллера на интервале
    /// </summary>
    IAsyncEnumerable<AggregatedMeasureReadResult> ReadMeasuresOnInterval(DeviceId deviceId, MeasuresOnIntervalArg request, IProgress progress, CancellationToken cancellation);
}
