using System;

namespace Valnevia.Hawk
{
    /// <summary>
    /// Represents the result of a RateScheduleInfoRead operation.
    /// </summary>
    /// <param name="CommResult">The communication result.</param>
    /// <param name="RateSchedule">The rate schedule information.</param>
    /// <param name="Timestamp">The timestamp of the operation.</param>
    /// <param name="ReadResult">The result of the read operation.</param>
    public sealed record RateScheduleInfoReadResult(CommunicationResult CommResult, RateScheduleInfo RateSchedule, DateTimeOffset Timestamp, ReadParamResultCode ReadResult = ReadParamResultCode.Success)
        : ResultBase(CommResult);
}
