/*
 * Adds a ReadParamsAsync overload without a device id. It forwards the parameter ids, progress and
 * cancellation to IParameterReading with DeviceId.Self.
 */
using System.Collections.Generic;
using System.Threading;

namespace Valnevia.Hawk
{
    public static class ParameterReadingExtensions
    {
        public static IAsyncEnumerable<ParamReadResult> ReadParamsAsync(this IParameterReading parameterReading,
            IReadOnlyList<ParamId> paramIds, IProgress progress, CancellationToken cancellation) =>
            parameterReading.ReadParamsAsync(DeviceId.Self, paramIds, progress, cancellation);
    }
}
