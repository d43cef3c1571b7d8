/*
 * Reports a parameter write by id and time, and the write status defaults to Success when it is
 * omitted.
 */
using System.Collections.Immutable;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

public sealed record ParamWriteResult(
    CommunicationResult CommResult,
    ParamId ParamId,
    DateTimeOffset Timestamp,
    WriteParamResultCode WriteResult = WriteParamResultCode.Success
) : ResultBase(CommResult);
