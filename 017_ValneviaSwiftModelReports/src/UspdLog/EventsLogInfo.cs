/*
 * Report row for the data-collector event log, adding the event code and its message.
 */
using Valnevia.Swift.Model.Reports.UspdLog;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Uspd;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    class EventsLogInfo : BaseUspdLogInfo {
        EventsLogsRecord _record;

        public EventsLogInfo(Device device, EventsLogsRecord record) : base(device, record) {
            _record = record;
        }

        /// <summary>
        /// Formatted as uppercase hexadecimal padded to at least four digits, so code 26 becomes
        /// "001A".
        /// </summary>
        public string EventCode =>  _record.EventCode.ToString("X4");
        public string EventMessage => _record.EventMessage;
    }
}
