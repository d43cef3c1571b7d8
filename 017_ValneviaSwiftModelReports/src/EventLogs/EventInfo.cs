/*
 * Wraps one device and one of its event-log records as a row for the event-log workbook. Every
 * column except DeviceType is computed from the device or record each time it is read, so a row
 * reflects those objects as they stand when the template is filled.
 */
using System;
using Common.Strings.Properties;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Events;


namespace Valnevia.Swift.Model.Reports.EventLogs
{
    class EventInfo
    {
        private readonly Device _device;
        private readonly EventLogRecord _record;

        public EventInfo(Device device, string deviceType, EventLogRecord record)
        {
            _device = device;
            _record = record;
            DeviceType = deviceType;
        }

        public string Device => _device.NameOrAddress();

        public string SerialNumber => _device.Common.SerialNumber.Value;

        public string DeviceType { get; }

        public DateTime Time => _record.Timestamp.DateTime;

        public string Text => _record.EventText;

        /// <summary>
        /// X4 gives uppercase hex padded to at least four digits: code 26 becomes "0x001A", and
        /// code 74565 becomes "0x12345".
        /// </summary>
        public string Code => $"0x{_record.EventCode:X4}";

        public int Index => _record.Index;

        public string Season => _record.Summer ? Resources.Summer : Resources.Winter;

        public string LogType => _record.EventLogName;

        public string Bias => $"{_record.Timestamp:zzz}";
    }
}
