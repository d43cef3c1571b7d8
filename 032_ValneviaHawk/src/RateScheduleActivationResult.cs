using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Represents the result of a RateScheduleActivation operation.
    /// </summary>
    /// <param name="CommResult">The communication result.</param>
    /// <param name="ScheduleId">The ID of the schedule.</param>
    /// <param name="Timestamp">The timestamp of the operation.</param>
    /// <param name="ReadResult">The result of the operation.</param>
    public sealed record RateScheduleActivationResult(CommunicationResult CommResult, ulong ScheduleId, DateTimeOffset Timestamp, RateScheduleActivationResultCode ReadResult = RateScheduleActivationResultCode.Success)
        : ResultBase(CommResult);
}
