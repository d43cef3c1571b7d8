/*
 * Extension methods on IDataRecord that read a column by index and return a fallback for database
 * NULL, where the plain typed getter would throw.
 */
using System;
using System.Data;

namespace Valnevia.Space.Dictionary
{
    public static class DataRecordExtentions
    {
        public static string SafeGetString(this IDataRecord record, int columnIndex)
        {
            if(record.IsDBNull(columnIndex))
                return string.Empty;

            return record.GetString(columnIndex);
        }

        public static int SafeGetInt(this IDataRecord record, int columnIndex, int defaultValue = 0)
        {
            if (record.IsDBNull(columnIndex))
                return defaultValue;

            // Convert accepts any numeric or numeric-text column type, not only Int32, and rounds
            // to even, so a double 2.5 becomes 2.
            return Convert.ToInt32(record.GetValue(columnIndex));
        }

        public static double SafeGetDouble(this IDataRecord record, int columnIndex, double defaultValue = 0)
        {
            if (record.IsDBNull(columnIndex))
                return defaultValue;

            return Convert.ToDouble(record.GetValue(columnIndex));
        }
    }
}
