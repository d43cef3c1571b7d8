/*
 * Carries a display list read's data, timestamp and status, passing CommResult to ResultBase.
 */
using System;
using System.Runtime.CompilerServices;

namespace Valnevia.Hawk
{
    /// <summary>
    /// ReadResult is Success unless a caller passes another code.
    /// </summary>
    public sealed record DisplayListReadResult(CommunicationResult CommResult, ulong Id, DisplayList DisplayList, DateTimeOffset Timestamp, ReadParamResultCode ReadResult = ReadParamResultCode.Success)
        : ResultBase(CommResult);
}
