/*
 * Turns week numbers from serial numbers into dates and months. Every method here shares one
 * weekday index, from GetDayOfWeek, in which Monday is 0 and Sunday is 6.
 */
using System;

namespace Valnevia.Swift.HopeToDevice
{
    internal static class DateTimeHelper
    {
        private const int DaysInWeek = 7;
        private const int ThursdayIndex = 3;

        public static DateTime WeekOfYearToDateTime(int year, int weekOfYear)
        {
            var firstDayOfYear = new DateTime(year, 1, 1);

            // Week 1 returns 1 January unchanged. It is not rewound to its Monday, so it can fall
            // on any weekday.
            if (weekOfYear == 1)
            {
                return firstDayOfYear;
            }

            return RewindDateAtTheBeginningOfWeek(firstDayOfYear.AddWeeks(weekOfYear - 1));
        }

        public static DateTime GetFirstThursdayOfYear(int year)
        {
            var firstDayOfYear = new DateTime(year, 1, 1);
            DateTime firstThursday;

            var referencePointIndex = firstDayOfYear.GetDayOfWeek();

            // Example: 1 January on a Friday has index 4, so 3 days reach the end of the week and
            // 3 more reach Thursday, 7 January. On a Tuesday (index 1) it adds 2, giving 3
            // January.
            if (referencePointIndex > ThursdayIndex)
            {
                var days = DaysInWeek - referencePointIndex;
                firstThursday = firstDayOfYear.AddDays(days + ThursdayIndex);
            }
            else
            {
                firstThursday = firstDayOfYear.AddDays(ThursdayIndex - referencePointIndex);
            }

            return firstThursday;
        }

        public static int GetMonthByWeek(int year, int week)
        {
            // Week 53 returns December directly, without any date arithmetic.
            if (week == 53)
            {
                return 12;
            }

            return GetFirstThursdayOfYear(year).AddWeeks(week - 1).Month;
        }

        public static DateTime AddWeeks(this DateTime d, int weeks)
        {
            return d.AddDays(weeks * DaysInWeek);
        }

        public static DateTime RewindDateAtTheBeginningOfWeek(this DateTime date)
        {
            var difference = date.GetDayOfWeek();
            date = date.AddDays(-difference);
            return date;
        }

        public static int GetDayOfWeek(this DateTime date)
        {
            var dayOfWeek = (int) date.DayOfWeek;

            // DayOfWeek counts Sunday as 0. Moving it to 7 before the decrement gives Monday 0 and
            // Sunday 6.
            if (dayOfWeek == 0)
            {
                dayOfWeek = 7;
            }

            dayOfWeek--;
            return dayOfWeek;
        }
    }
}
