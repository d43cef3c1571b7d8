namespace Valnevia.Swift.Utils.Extensions
{
    /// <summary>
    /// Week helpers for DateTimeHelper; days of the week are indexed from Monday = 0 to Sunday = 6,
    /// as in the HopeToDevice date helpers.
    /// </summary>
    public static class DateTimeExtensions
    {
        private const int DaysInWeek = 7;

        public static DateTime AddWeeks(this DateTime date, int weeks) => date.AddDays(weeks * DaysInWeek);

        public static DateTime RewindDateAtTheBeginingOfWeek(this DateTime date) => date.AddDays(-date.GetDayOfWeek());

        public static int GetDayOfWeek(this DateTime date)
        {
            var dayOfWeek = (int)date.DayOfWeek;
            // Sunday is 0 in DayOfWeek; it becomes 6, Monday 0.
            if (dayOfWeek == 0)
                dayOfWeek = DaysInWeek;
            return dayOfWeek - 1;
        }
    }
}
