/*
 * Turns each row of a Uspd event log into an EventsLogsRecord holding the device address, time and
 * a meter error code, and exposes the records typed through Events.
 */
using System.Collections.Generic;
using System.Linq;
using static VELRENIA.Model.DLMS.Table;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class EventsUspdLogs : UspdLogs
    {
        internal EventsUspdLogs(Device device, IPropertyBase data) : base(device, data)
        {
        }

        public IEnumerable<EventsLogsRecord> Events()
        {
            return base.Events().Cast<EventsLogsRecord>().ToList();
        }

        #region Careful changing this param

        private const int ErrorMeter = 4;

        #endregion

        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            bool dstUsed;
            var time = ExtractTimestamp(row[3], out dstUsed);
            var summerWinter = row[2];
            // The error code sits in cell 4; a null cell yields 0, while non-numeric text throws
            // FormatException.
            var meterError = System.Convert.ToInt32(row[ErrorMeter]);

            return new EventsLogsRecord(_data.Address,
                index,
                int.Parse(row[1]),
                summerWinter,
                time,
                dstUsed,
                meterError);
        }
    }
}
