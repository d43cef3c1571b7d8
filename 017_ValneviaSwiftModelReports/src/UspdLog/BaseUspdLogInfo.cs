/*
 * Base report row for records read from a data-collector log. It exposes the device label, serial
 * number, season, index and a timestamp split into clock time and offset. Subclasses add the
 * columns for each kind of log.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using System;

namespace Valnevia.Swift.Model.Reports.UspdLog {
    class BaseUspdLogInfo {
        Device _device;
        BaseUspdLogsRecord _record;

        public BaseUspdLogInfo(Device device, BaseUspdLogsRecord record) {
            _device = device;
            _record = record;
        }

        public string Device => _device.NameOrAddress();

        public string SerialNumber => _record.SerialNumber;

        public DateTime Time => _record.Date.DateTime;

        public string Bias => $"{_record.Date:zzz}";

        public string Season => _record.IsSummer ? Common.Strings.Properties.Resources.Summer : Common.Strings.Properties.Resources.Winter;

        public int Index => _record.Index;
    }
}
