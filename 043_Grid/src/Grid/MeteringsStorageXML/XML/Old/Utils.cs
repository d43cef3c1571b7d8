/*
 * Parses date strings from the XML files, trying fixed layouts before a general parse.
 */
using System;

namespace Grid.MeteringsStorageXML.XML.Old
{
    class Utils
    {
        private static readonly string[] DateTimeFormats = new string[] { "dd.MM.yy", "dd.MM.yyyy", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm:ss:fff", "dd.MM.yyyy HH:mm:ss:fffff", @"yyyyMMdd'T'HH':'mm':'ssfff", @"yyyyMMdd'T'HH':'mm':'ss':'fff", @"yyyyMMdd'T'HH':'mm':'ss':'fffff", "yyyyMMdd" };

        public static DateTime ParseDateTime(string value)
        {
            DateTime d;
            if (DateTime.TryParseExact(value, DateTimeFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
            {
                return d;
            }
            // The fallback uses the current culture. For example, "2013-02-01T03:30:00+03:00"
            // matches no listed layout, so DateTime.Parse reads it and converts it to local time.
            // Input that cannot be parsed throws here.
            return DateTime.Parse(value);
        }
    }
}
