/*
 * Parses transformation-coefficients log rows into typed records: four integers are cut out of
 * columns 4 to 7 with the same third-'>'-to-next-'<' rule as the daily logs, while the timestamp,
 * serial and device address come from the shared columns.
 */
using static VELRENIA.Model.DLMS.Table;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    public class TransformationCoefficientsUspdLogs : UspdLogs
    {
        private const int ActiveDirectPlusScalerUnitColumn = 4;
        private const int VoltageScalerUnitPahseAColumn = 5;
        private const int AmperageScalerUnitPahseAColumn = 6;
        private const int PowerPScalerUnitAColumn = 7;

        /// <summary>
        /// Hides the base Events; Cast throws InvalidCastException if a base record is of another
        /// type.
        /// </summary>
        public new IEnumerable<TransformationCoefficientsLogsRecord> Events() => base.Events().Cast<TransformationCoefficientsLogsRecord>().ToList();

        internal TransformationCoefficientsUspdLogs(Device device, IPropertyBase data)
            : base(device, data)
        {
        }

        protected override BaseUspdLogsRecord ExtractEventRecord(int index, Row row)
        {
            var dst = false;
            var timestamp = ExtractTimestamp(row[TimestampColumnIndex], out dst);
            var ser = row[SerialNumberColumnIndex];
            // A cell with fewer than three '>' characters throws IndexOutOfRangeException; a
            // non-integer value throws FormatException.
            var ActiveDirectPlusScalerUnit = System.Convert.ToInt32(row[ActiveDirectPlusScalerUnitColumn].Split('>')[3].Split('<')[0]);
            var VoltageScalerUnitPahseA = System.Convert.ToInt32(row[VoltageScalerUnitPahseAColumn].Split('>')[3].Split('<')[0]);
            var AmperageScalerUnitPahseA = System.Convert.ToInt32(row[AmperageScalerUnitPahseAColumn].Split('>')[3].Split('<')[0]);
            var PowerPScalerUnit = System.Convert.ToInt32(row[PowerPScalerUnitAColumn].Split('>')[3].Split('<')[0]);
            // The record index is the index argument, not the row's index cell that the other log
            // parsers read.
            return new TransformationCoefficientsLogsRecord(_data.Address, index, int.Parse(row[DeviceAddressColumnIndex]), ser, timestamp, dst, ActiveDirectPlusScalerUnit, VoltageScalerUnitPahseA, AmperageScalerUnitPahseA, PowerPScalerUnit);
        }
    }
}
