/*
 * Reads one statistics entry from a parsed DLMS array tree. The six values sit under the first
 * child of the given item: two are parsed as doubles and four as ints. Time_1 to Time_4 are plain
 * aliases of the four int properties.
 */
using System;
using System.Globalization;
using System.Linq;
using VELRENIA.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality
{
    public class StatisticsItem
    {
        public StatisticsItem(DlmsArrayItem stat)
        {
            // Requires stat.Items[0] to have at least six children, or indexing throws. int.Parse
            // uses the current culture and throws on empty or non-numeric text.
            MaxValueInDay = ToDouble(stat.Items[0].Items[0].Value);
            ValueOf95Percent = ToDouble(stat.Items[0].Items[1].Value);
            NDOTime = int.Parse(stat.Items[0].Items[2].Value);
            PDOTime = int.Parse(stat.Items[0].Items[3].Value);
            MarkedTime = int.Parse(stat.Items[0].Items[4].Value);
            MeasuringTime = int.Parse(stat.Items[0].Items[5].Value);
        }

        public double MaxValueInDay { get; }
        public double ValueOf95Percent { get; }
        public int NDOTime { get; }
        public int PDOTime { get; }
        public int MarkedTime { get; }
        public int MeasuringTime { get; }

        public int Time_1 => NDOTime;
        public int Time_2 => PDOTime;
        public int Time_3 => MarkedTime;
        public int Time_4 => MeasuringTime;

        private static double ToDouble(string value)
        {
            // Empty text gives NaN, and +INF, -INF and any text containing NAN are matched in any
            // case. Everything else is parsed with the invariant culture, so "12.5" gives 12.5
            // whatever the current culture is.
            if (string.IsNullOrEmpty(value))
                return double.NaN;

            if (value.ToUpper() == "+INF")
                return double.PositiveInfinity;

            if (value.ToUpper() == "-INF")
                return double.NegativeInfinity;

            if (value.ToUpper().Contains("NAN"))
                return double.NaN;

            return double.Parse(value, NumberFormatInfo.InvariantInfo);
        }
    }
}
