/*
 * Adds a WriteParamsAsync overload that targets DeviceId.Self. It passes the write arguments,
 * progress and cancellation straight to IParameterWriting.
 */
using System.Collections.Generic;
using System.Threading;

namespace Valnevia.Hawk;

public static class ParameterWritingExtensions
{
    public static IAsyncEnumerable<ParamWriteResult> WriteParamsAsync(this IParameterWriting parameterWriting,
        IReadOnlyList<WriteParamArg> @params, IProgress progress, CancellationToken cancellation) =>
        parameterWriting.WriteParamsAsync(DeviceId.Self, @params, progress, cancellation);
}
