/*
 * Holds one event-log entry as an immutable record. The constructor copies its six arguments into
 * get-only properties, so nothing changes after construction.
 */
using System;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Events
{
    public class EventLogRecord
    {
        public EventLogRecord(int index, DateTimeOffset timestamp, int eventCode, string eventText, ParameterAddress eventLog, bool summer)
        {
            Index = index;
            Timestamp = timestamp;
            EventCode = eventCode;
            EventText = eventText;
            EventLog = eventLog;
            Summer = summer;
        }

        public int Index { get; }

        public DateTimeOffset Timestamp { get; }

        public int EventCode { get; }
        public string EventText { get; }
        public ParameterAddress EventLog { get; }

        public bool Summer { get; }

        /// <summary>
        /// Not cached: each read calls EventLogName() on the stored address again.
        /// </summary>
        public string EventLogName => EventLog.EventLogName();
    }
}
