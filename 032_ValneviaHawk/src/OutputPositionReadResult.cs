/*
 * Position may be null next to an output id, and the read status defaults to Success when it is
 * omitted.
 */
using System.Collections.Immutable;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

public sealed record OutputPositionReadResult(
    CommunicationResult CommResult,
    ulong OutputId,
    SwitchPosition? Position,
    DateTimeOffset Timestamp,
    ReadParamResultCode ReadResult = ReadParamResultCode.Success
) : ResultBase(CommResult);
