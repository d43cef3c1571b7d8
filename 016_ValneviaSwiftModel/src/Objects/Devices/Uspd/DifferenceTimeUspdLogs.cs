/*
 * Turns each row of a Uspd time-difference log into a DifferenceTimeLogsRecord and exposes the
 * records typed through Events.
 */
using System.Collections.Generic;
using System.Linq;
using static VELRENIA.Model.DLMS.Table;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DifferenceTimeUspdLogs : UspdLogs
    {
        internal DifferenceTimeUspdLogs(Device device, IPropertyBase data) : base(device, data)
        {
        }

        public IEnumerable<DifferenceTimeLogsRecord> Events()
        {
            return base.Events().Cast<DifferenceTimeLogsRecord>().ToList();
        }

        #region Careful changing these params

        private const int DifferenceTimeColumnIndex = 4;

        #endregion

        /// <summary>
        /// Cell 4 holds the difference in seconds, parsed as a double with the current culture, so
        /// "1.5" becomes a 1.5-second TimeSpan. Cell 1 goes through Convert.ToInt32, so a null cell
        /// gives 0 rather than an exception.
        /// </summary>
        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            bool dstUsed;
            var time = ExtractTimestamp(row[3], out dstUsed);
            var summerWinter = row[2];

            return new DifferenceTimeLogsRecord(_data.Address,
                index,
                summerWinter,
                time,
                dstUsed,
                System.TimeSpan.FromSeconds(System.Convert.ToDouble(row[4])),
                System.Convert.ToInt32(row[1]));
        }
    }
}
