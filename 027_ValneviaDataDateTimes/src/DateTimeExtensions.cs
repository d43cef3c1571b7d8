using System;

namespace Valnevia.Data.DateTimes
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The same clock reading marked as UTC.
        /// </summary>
        public static DateTime AsUtc(this DateTime value)
        {
            return DateTime.SpecifyKind(value, DateTimeKind.Utc);
        }

        /// <summary>
        /// The same clock reading with no kind.
        /// </summary>
        public static DateTime AsUnspecified(this DateTime value)
        {
            return DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// A local time is converted to UTC; an unspecified one is taken as UTC.
        /// </summary>
        public static DateTimeOffset ToDateTimeOffsetUtc(this DateTime value)
        {
            var utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value.AsUtc();
            return new DateTimeOffset(utc);
        }
    }
}
