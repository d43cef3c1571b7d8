using System;
using System.Globalization;
using System.Linq;
using VELRENIA.Model.DLMS;

namespace VELRENIA.Utils
{
    /// <summary>
    /// Parsing of cell texts of read tables. A timestamp cell holds either the 12 bytes of a DLMS
    /// date-time as hex pairs ("07 E8 03 ...") or a date and time text.
    /// </summary>
    public static class StringExtensions
    {
        public static bool TryToDateTime(this string value, out DateTime result)
        {
            var ok = value.TryToDateTimeOffsetWithDstFlag(out var offset, out _);
            result = ok ? offset.DateTime : default;
            return ok;
        }

        /// <summary>
        /// Parses the timestamp with its UTC offset; <paramref name="dst"/> tells whether daylight
        /// saving was active (DLMS clock status bit 7).
        /// </summary>
        public static bool TryToDateTimeOffsetWithDstFlag(this string value, out DateTimeOffset result, out bool dst)
        {
            result = default;
            dst = false;
            if (string.IsNullOrWhiteSpace(value))
                return false;

            if (TryParseOctets(value, out var octets))
            {
                if (!octets.Date.IsSpecified)
                    return false;
                result = octets.AsDateTimeOffset;
                dst = octets.ClockStatus != OctetDate.NotSpecified && (octets.ClockStatus & OctetDateTime.DaylightSavingActive) != 0;
                return true;
            }

            return DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result)
                || DateTimeOffset.TryParse(value, CultureInfo.GetCultureInfo("ru-RU"), DateTimeStyles.AssumeUniversal, out result);
        }

        private static bool TryParseOctets(string value, out OctetDateTime octets)
        {
            octets = null;
            byte[] bytes;
            try
            {
                bytes = Model.DLMS.Utils.HexStringToByteArray(value);
            }
            catch (FormatException)
            {
                return false;
            }
            if (bytes.Length != 12 || value.Contains(":") || value.Contains("."))
                return false;
            octets = new OctetDateTime();
            octets.Deserialize(bytes, 0);
            return true;
        }
    }
}
