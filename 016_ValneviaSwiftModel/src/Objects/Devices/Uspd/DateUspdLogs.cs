/*
 * Turns rows of a Uspd log table that carry active and reactive totals into DateLogsRecord
 * objects. The base UspdLogs calls the ExtractEventRecord override to build records from table
 * rows, and Events exposes the results typed as DateLogsRecord.
 */
using System.Collections.Generic;
using System.Linq;
using static VELRENIA.Model.DLMS.Table;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DateUspdLogs : UspdLogs
    {
        internal DateUspdLogs(Device device, IPropertyBase data) : base(device, data)
        {
        }

        /// <summary>
        /// Casts each record from the base enumeration and copies them into a list, so a record of
        /// another type raises InvalidCastException here rather than later during iteration.
        /// </summary>
        public IEnumerable<DateLogsRecord> Events()
        {
            return base.Events().Cast<DateLogsRecord>().ToList();
        }

        /// <summary>
        /// Expected cell layout: 1 device address, 2 summer/winter marker kept as text, 3
        /// timestamp, 4 to 8 active plus total and tariffs 1 to 4, 9 to 13 active minus total and
        /// tariffs 1 to 4, 14 reactive plus, 15 reactive minus.
        /// </summary>
        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            bool dstUsed;
            var time = ExtractTimestamp(row[3], out dstUsed);

            var summerWinter = row[2];

            // Convert.ToInt32 turns a null cell into 0, throws FormatException on non-numeric text
            // and throws OverflowException outside the Int32 range. The device address in cell 1
            // goes through int.Parse instead, which throws on null.
            var activedirectPlusSumm = System.Convert.ToInt32(row[4]);
            var activedirectPlusSummTariff1 = System.Convert.ToInt32(row[5]);
            var activedirectPlusSummTariff2 = System.Convert.ToInt32(row[6]);
            var activedirectPlusSummTariff3 = System.Convert.ToInt32(row[7]);
            var activedirectPlusSummTariff4 = System.Convert.ToInt32(row[8]);

            var activedirectMinusSumm = System.Convert.ToInt32(row[ActiveDirectMinusTariffSummCollumn]);
            var activedirectMinusSummTariff1 = System.Convert.ToInt32(row[ActiveDirectMinusTariffTariff1Collumn]);
            var activedirectMinusSummTariff2 = System.Convert.ToInt32(row[ActiveDirectMinusTariffTariff2Collumn]);
            var activedirectMinusSummTariff3 = System.Convert.ToInt32(row[ActiveDirectMinusTariffTariff3Collumn]);
            var activedirectMinusSummTariff4 = System.Convert.ToInt32(row[ActiveDirectMinusTariffTariff4Collumn]);

            var reactivedirectPlusSumm = System.Convert.ToInt32(row[ReactiveDirectPlusCollumn]);
            var reactivedirectMinusSumm = System.Convert.ToInt32(row[ReactiveDirectMinusCollumn]);

            // Arguments are positional, so their order must match the DateLogsRecord constructor;
            // swapping two tariff values still compiles but mislabels them.
            return new DateLogsRecord(_data.Address,
                index,
                int.Parse(row[1]),
                summerWinter,
                time,
                dstUsed,
                activedirectPlusSumm,
                activedirectPlusSummTariff1,
                activedirectPlusSummTariff2,
                activedirectPlusSummTariff3,
                activedirectPlusSummTariff4,
                activedirectMinusSumm,
                activedirectMinusSummTariff1,
                activedirectMinusSummTariff2,
                activedirectMinusSummTariff3,
                activedirectMinusSummTariff4,
                reactivedirectPlusSumm,
                reactivedirectMinusSumm);
        }

        #region Careful changing these params

        private const int ActiveDirectPlusTariffSummCollumn = 4;
        private const int ActiveDirectPlusTariffTariff1Collumn = 5;
        private const int ActiveDirectPlusTariffTariff2Collumn = 6;
        private const int ActiveDirectPlusTariffTariff3Collumn = 7;
        private const int ActiveDirectPlusTariffTariff4Collumn = 8;
        /// <summary>
        /// Changing one of these moves the cell that ExtractEventRecord reads for that value.
        /// </summary>
        private const int ActiveDirectMinusTariffSummCollumn = 9;
        private const int ActiveDirectMinusTariffTariff1Collumn = 10;
        private const int ActiveDirectMinusTariffTariff2Collumn = 11;
        private const int ActiveDirectMinusTariffTariff3Collumn = 12;
        private const int ActiveDirectMinusTariffTariff4Collumn = 13;
        private const int ReactiveDirectPlusCollumn = 14;
        private const int ReactiveDirectMinusCollumn = 15;

        #endregion
    }
}
