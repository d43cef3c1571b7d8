/*
 * Holds one event-log record: the shared base fields, the numeric event code and its text.
 */
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Events;
using System;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class EventsLogsRecord : BaseUspdLogsRecord
    {
        internal EventsLogsRecord(ParameterAddress address, int index, int deviceAddress, string serialNumber, DateTimeOffset date, bool isSummer, int eventCode)
            : base(address, index, deviceAddress, serialNumber, date, isSummer)
        {
            EventCode = eventCode;
            // The message is looked up once via EventCodes.GetText at construction and kept
            // alongside the code.
            EventMessage = EventCodes.GetText(eventCode);
        }

        public int EventCode { get; }
        public string EventMessage { get; }
    }
}
