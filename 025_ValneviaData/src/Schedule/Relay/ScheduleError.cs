/*
 * Describes one failed schedule check: a required message and, when the failure concerns a single
 * record, that record. The message-only form leaves Record null.
 */
using System;

namespace Valnevia.Data.Schedule.Relay
{
    public class ScheduleError
    {
        public readonly string ErrorMessage;
        public readonly ScheduleRecord Record;

        public ScheduleError(string message, ScheduleRecord record)
        {
            ErrorMessage = message ?? throw new ArgumentNullException("message");
            Record = record ?? throw new ArgumentNullException("record");
        }

        public ScheduleError(string message)
        {
            ErrorMessage = message ?? throw new ArgumentNullException("message");
        }
    }
}
