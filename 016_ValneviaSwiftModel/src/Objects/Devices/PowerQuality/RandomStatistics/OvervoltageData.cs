/*
 * Wraps a four-row jagged array of overvoltage counters and exposes each row as an
 * OvervoltageRowData under a named property. The row objects keep references to the caller's inner
 * arrays rather than copies, so calling Add on a row changes the array the caller passed in.
 */
using System;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics
{
    public class OvervoltageData
    {
        public const int RowsCount = 4;

        public const int U_120_index = 0;
        public const int U_140_index = 1;
        public const int U_160_index = 2;
        public const int U_180_index = 3;

        public OvervoltageData(int[][] data)
        {
            CheckData(data);
            _data = data;

            U_120 = new OvervoltageRowData(_data[U_120_index]);
            U_140 = new OvervoltageRowData(_data[U_140_index]);
            U_160 = new OvervoltageRowData(_data[U_160_index]);
            U_180 = new OvervoltageRowData(_data[U_180_index]);
        }

        public OvervoltageRowData U_120 { get; }
        public OvervoltageRowData U_140 { get; }
        public OvervoltageRowData U_160 { get; }
        public OvervoltageRowData U_180 { get; }

        private void CheckData(int[][] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Only the row count is checked here. A null row, or one whose length is not six,
            // throws later from the OvervoltageRowData constructor.
            if (data.Length != RowsCount)
                throw new ArgumentOutOfRangeException("data");
        }

        private readonly int[][] _data;
    }
}
