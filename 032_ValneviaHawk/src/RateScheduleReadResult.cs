using System;
using Valnevia.Hawk;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Represents the result of a RateSchedule read operation.
    /// </summary>
    /// <param name="CommResult">The communication result.</param>
    /// <param name="Schedule">The rate schedule.</param>
    /// <param name="Timestamp">The timestamp.</param>
    /// <param name="ReadResult">The result of the read operation.</param>
    public sealed record RateScheduleReadResult(CommunicationResult CommResult, RateSchedule Schedule, DateTimeOffset Timestamp, ReadParamResultCode ReadResult = ReadParamResultCode.Success) : ResultBase(CommResult);
}
