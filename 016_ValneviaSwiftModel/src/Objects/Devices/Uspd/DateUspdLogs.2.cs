/*
 * Parses log rows into DateLogsRecord objects: the ExtractEventRecord override pulls twelve
 * integer readings from columns 4 to 15, plus the index, device address, serial and timestamp from
 * the shared column constants, and hands the raw values to the record for scaling.
 */
using static VELRENIA.Model.DLMS.Table;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class DateUspdLogs : UspdLogs
    {
        /// <summary>
        /// Column positions of the twelve readings; changing one changes which cell feeds the
        /// matching DateLogsRecord property.
        /// </summary>
        private const int ActiveDirectPlusTariffSummColumnIndex = 4;
        private const int ActiveDirectPlusTariff1ColumnIndex = 5;
        private const int ActiveDirectPlusTariff2ColumnIndex = 6;
        private const int ActiveDirectPlusTariff3ColumnIndex = 7;
        private const int ActiveDirectPlusTariff4ColumnIndex = 8;
        private const int ActiveDirectMinusTariffSummColumnIndex = 9;
        private const int ActiveDirectMinusTariff1ColumnIndex = 10;
        private const int ActiveDirectMinusTariff2ColumnIndex = 11;
        private const int ActiveDirectMinusTariff3ColumnIndex = 12;
        private const int ActiveDirectMinusTariff4ColumnIndex = 13;
        private const int ReactiteveDirectPlusColumnIndex = 14;
        private const int ReactiveDirectMinusColumnIndex = 15;

        /// <summary>
        /// Hides the base Events with new, so only calls through a DateUspdLogs reference get typed
        /// records; Cast throws InvalidCastException if any base record is not a DateLogsRecord,
        /// and ToList materialises the sequence on each call.
        /// </summary>
        public new IEnumerable<DateLogsRecord> Events() => base.Events().Cast<DateLogsRecord>().ToList();

        internal DateUspdLogs(Device device, IPropertyBase data)
            : base(device, data)
        {
        }

        /// <summary>
        /// The index argument is not used; the record index comes from the row's own index cell.
        /// </summary>
        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            var dst = false;
            var timestamp = ExtractTimestamp(row[TimestampColumnIndex], out dst);
            var ser = row[SerialNumberColumnIndex];
            // The value is the text after the third '>' up to the next '<': for "<a><b><c>42</c>"
            // splitting on '>' gives "<a", "<b", "<c", "42</c", "", element 3 is "42</c" and
            // splitting that on '<' leaves "42". Fewer than three '>' throws
            // IndexOutOfRangeException and non-numeric text throws FormatException.
            var activeDirectPlusTariffSumm = Convert.ToInt32(row[ActiveDirectPlusTariffSummColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectPlusTariff1 = Convert.ToInt32(row[ActiveDirectPlusTariff1ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectPlusTariff2 = Convert.ToInt32(row[ActiveDirectPlusTariff2ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectPlusTariff3 = Convert.ToInt32(row[ActiveDirectPlusTariff3ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectPlusTariff4 = Convert.ToInt32(row[ActiveDirectPlusTariff4ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectMinusTariffSumm = Convert.ToInt32(row[ActiveDirectMinusTariffSummColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectMinusTariff1 = Convert.ToInt32(row[ActiveDirectMinusTariff1ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectMinusTariff2 = Convert.ToInt32(row[ActiveDirectMinusTariff2ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectMinusTariff3 = Convert.ToInt32(row[ActiveDirectMinusTariff3ColumnIndex].Split('>')[3].Split('<')[0]);
            var activeDirectMinusTariff4 = Convert.ToInt32(row[ActiveDirectMinusTariff4ColumnIndex].Split('>')[3].Split('<')[0]);

            var reactiteveDirectPlus = Convert.ToInt32(row[ReactiteveDirectPlusColumnIndex].Split('>')[3].Split('<')[0]);
            var reactiveDirectMinus = Convert.ToInt32(row[ReactiveDirectMinusColumnIndex].Split('>')[3].Split('<')[0]);

            // Raw integers are passed unscaled; DateLogsRecord divides them by 1000.
            return new DateLogsRecord(
                _data.Address, int.Parse(row[IndexColumnIndex]), int.Parse(row[DeviceAddressColumnIndex]), ser, timestamp, dst,
                activeDirectPlusTariffSumm, activeDirectPlusTariff1, activeDirectPlusTariff2, activeDirectPlusTariff3, activeDirectPlusTariff4,
                activeDirectMinusTariffSumm, activeDirectMinusTariff1, activeDirectMinusTariff2, activeDirectMinusTariff3, activeDirectMinusTariff4,
                reactiteveDirectPlus, reactiveDirectMinus);
        }
    }
}
