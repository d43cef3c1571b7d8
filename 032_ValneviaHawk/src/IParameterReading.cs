using System.Collections.Generic;

namespace Valnevia.Hawk;

/// <summary>
/// Чтение параметров с устройства
/// </summary>
public interface IParameterReading
{
    /// <summary>
    /// Чтение текущих параметров устройства
    /// </summary>
    IAsyncEnumerable<ParamReadResult> ReadParamsAsync(DeviceId deviceId, IReadOnlyList<ParamId> paramIds, IProgress progress, CancellationToken cancellation);
}
