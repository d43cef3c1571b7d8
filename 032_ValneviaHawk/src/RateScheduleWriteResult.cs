using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Represents the result of a schedule write operation.
    /// </summary>
    public sealed record RateScheduleWriteResult(CommunicationResult CommResult, ulong ScheduleId, DateTimeOffset Timestamp, RateScheduleWriteResultCode WriteResult = RateScheduleWriteResultCode.Success) : ResultBase(CommResult);
}
