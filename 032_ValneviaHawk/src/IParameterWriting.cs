using System.Collections.Generic;

namespace Valnevia.Hawk;

/// <summary>
/// Запись параметров устройства
/// </summary>
public interface IParameterWriting
{
    /// <summary>
    /// Запись текущих параметров устройства
    /// </summary>
    IAsyncEnumerable<ParamWriteResult> WriteParamsAsync(DeviceId deviceId, IReadOnlyList<WriteParamArg> @params, IProgress progress, CancellationToken cancellation);
}
