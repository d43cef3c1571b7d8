using System;
using System.Globalization;
using System.Linq;
namespace Valnevia.Swift.Model.Objects.Devices.Uspd
{
    /// <summary>
    /// Parsing of USPD log cells.
    /// </summary>
    public static class CellParsing
    {
        /// <summary>A time difference cell: "[-]hh:mm:ss" or a number of seconds.</summary>
        public static TimeSpan ParseTimeSpan(this string value)
        {
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                return TimeSpan.FromSeconds(seconds);
            return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>A number written in hex pairs ("01 0A" is 266).</summary>
        public static int ParseHexData(this string value) =>
            VELRENIA.Model.DLMS.Utils.HexStringToByteArray(value).Aggregate(0, (number, b) => (number << 8) | b);
    }
}
