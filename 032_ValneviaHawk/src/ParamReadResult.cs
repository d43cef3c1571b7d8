/*
 * Value is a nullable object that callers must cast, and the read status defaults to Success.
 */
namespace Valnevia.Hawk;

public sealed record ParamReadResult(
    CommunicationResult CommResult,
    ParamId ParamId,
    object? Value,
    DateTimeOffset Timestamp,
    ReadParamResultCode ReadResult = ReadParamResultCode.Success
) : ResultBase(CommResult);
