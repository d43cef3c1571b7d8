/*
 * Parses event-log rows into EventsLogsRecord objects, reading the event code from column 4 and
 * the remaining fields from the shared columns.
 */
using static VELRENIA.Model.DLMS.Table;
using Valnevia.Swift.Model.Objects.Devices.Events;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class EventsUspdLogs : UspdLogs
    {
        private const int EventCodeColumnIndex = 4;

        /// <summary>
        /// Hides the base Events with typed, materialised records; a base record of another type
        /// makes Cast throw.
        /// </summary>
        public new IEnumerable<EventsLogsRecord> Events() => base.Events().Cast<EventsLogsRecord>().ToList();

        internal EventsUspdLogs(Device device, IPropertyBase data)
            : base(device, data)
        {
        }

        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            var dst = false;
            var timestamp = ExtractTimestamp(row[TimestampColumnIndex], out dst);
            var ser = row[SerialNumberColumnIndex];
            // The code cell goes through ParseHexData before reaching the record, which then
            // resolves the message text from it.
            return new EventsLogsRecord(
                _data.Address, int.Parse(row[IndexColumnIndex]), int.Parse(row[DeviceAddressColumnIndex]), ser, timestamp,
                dst, row[EventCodeColumnIndex].ParseHexData());
        }
    }
}
