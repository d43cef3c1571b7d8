/*
 * Parses time-difference log rows into DifferenceTimeLogsRecord objects, taking the difference
 * from column 4 and the remaining fields from the shared columns.
 */
using static VELRENIA.Model.DLMS.Table;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DifferenceTimeUspdLogs : UspdLogs
    {
        private const int DifferenceTimeColumnIndex = 4;

        /// <summary>
        /// Hides the base Events with typed, materialised records; Cast throws InvalidCastException
        /// if a record is of another type.
        /// </summary>
        public new IEnumerable<DifferenceTimeLogsRecord> Events() => base.Events().Cast<DifferenceTimeLogsRecord>().ToList();

        internal DifferenceTimeUspdLogs(Device device, IPropertyBase data)
            : base(device, data)
        {
        }

        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            var dst = false;
            var timestamp = ExtractTimestamp(row[TimestampColumnIndex], out dst);
            var ser = row[SerialNumberColumnIndex];
            // ParseTimeSpan turns the column 4 cell into the TimeSpan stored on the record.
            var differenceTime = row[DifferenceTimeColumnIndex].ParseTimeSpan();
            return new DifferenceTimeLogsRecord(_data.Address, int.Parse(row[IndexColumnIndex]), ser, timestamp, dst, differenceTime, int.Parse(row[DeviceAddressColumnIndex]));
        }
    }
}
