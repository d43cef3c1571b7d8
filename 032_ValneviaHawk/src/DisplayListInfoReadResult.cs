/*
 * Holds an id and a timestamp, and the read status defaults to Success unless one is given.
 */
namespace Valnevia.Hawk;

public sealed record DisplayListInfoReadResult(
    CommunicationResult CommResult,
    ulong Id,
    DateTimeOffset Timestamp,
    ReadParamResultCode ReadResult = ReadParamResultCode.Success
) : ResultBase(CommResult);
