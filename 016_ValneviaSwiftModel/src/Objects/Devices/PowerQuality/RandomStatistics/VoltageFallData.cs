/*
 * Wraps a five-row jagged array of voltage-fall counters and exposes each row as a
 * VoltageFallRowData. The rows are taken in the order U_85, U_70, U_40, U_10 and U_0, as the index
 * constants give.
 */
using System;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics
{
    public class VoltageFallData
    {
        public const int RowsCount = 5;

        public const int U_85_index = 0;
        public const int U_70_index = 1;
        public const int U_40_index = 2;
        public const int U_10_index = 3;
        public const int U_0_index = 4;

        public VoltageFallData(int[][] data)
        {
            CheckData(data);
            // Stores the caller's array itself, not a copy, so any later change the caller makes
            // to it shows through _data.
            _data = data;

            U_85 = new VoltageFallRowData(_data[U_85_index]);
            U_70 = new VoltageFallRowData(_data[U_70_index]);
            U_40 = new VoltageFallRowData(_data[U_40_index]);
            U_10 = new VoltageFallRowData(_data[U_10_index]);
            U_0 = new VoltageFallRowData(_data[U_0_index]);
        }

        public VoltageFallRowData U_85 { get; }
        public VoltageFallRowData U_70 { get; }
        public VoltageFallRowData U_40 { get; }
        public VoltageFallRowData U_10 { get; }
        public VoltageFallRowData U_0 { get; }

        private void CheckData(int[][] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // Only the number of rows is checked here; the contents of each row are passed to
            // VoltageFallRowData unchecked.
            if (data.Length != RowsCount)
                throw new ArgumentOutOfRangeException("data");
        }

        private readonly int[][] _data;
    }
}
