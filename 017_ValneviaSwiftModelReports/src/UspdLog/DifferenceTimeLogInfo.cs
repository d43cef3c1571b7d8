/*
 * Report row for the time-difference log. It adds the address of the device a record concerns and
 * the time difference as text.
 */
using Valnevia.Swift.Model.Reports.UspdLog;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Uspd;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    class DifferenceTimeLogInfo : BaseUspdLogInfo {
        DifferenceTimeLogsRecord _record;

        public DifferenceTimeLogInfo(Device device, DifferenceTimeLogsRecord record) : base(device, record) {
            _record = record;
        }

        public int DeviceAddress => _record.DeviceAddress;
        /// <summary>
        /// Converted with its default ToString, so the template receives a string rather than a
        /// number.
        /// </summary>
        public string DifferenceTime => _record.DifferenceTime.ToString();

    }
}
