using Valnevia.Swift.Utils.Extensions;

namespace Valnevia.Swift.Utils.Helpers
{
    public static class DateTimeHelper
    {

        private const int DaysInWeek = 7;
        private const int ThursdayIndex = 3;

        /// <summary>
        /// Перевести в дату номер недели в году.
        /// </summary>
        /// <param name="weekOfYear">Порядковый номер недели в году. 1 &lt;= x &lt;= 53</param>
        public static DateTime WeekOfYearToDateTime(int year, int weekOfYear)
        {
            // Week 1 always maps to 1 January itself. Later weeks step whole weeks from it and
            // then rewind to the start of that week.
            var janFirst = new DateTime(year, 1, 1);

            //Особый случай, когда первая неделя года начинается с января
            if (weekOfYear == 1)
                return janFirst;

            var weeksAfterFirstWeek = weekOfYear - 1;
            var dayAfterFirstWeek = janFirst.AddWeeks(weeksAfterFirstWeek);
            var dayBeginingWeek = dayAfterFirstWeek.RewindDateAtTheBeginingOfWeek();
            return dayBeginingWeek;
        }

        /// <summary>
        /// Дата, когда выпадает первый четверг в году.
        /// </summary>
        public static DateTime GetFirstThursdayOfYear(int year)
        {
            // Returns the first Thursday on or after 1 January. The day indexes are those of
            // GetDayOfWeek, where Thursday is 3.
            var date = new DateTime(year, 1, 1);
            DateTime result;

            var dayOfWeek = date.GetDayOfWeek();
            if (dayOfWeek > ThursdayIndex)
            {
                // When 1 January falls after Thursday, this moves to the start of the next week
                // and then forward 3 days.
                var daysToNextWeek = DaysInWeek - dayOfWeek;
                result = date.AddDays(daysToNextWeek + ThursdayIndex);
            }
            else
                result = date.AddDays(ThursdayIndex - dayOfWeek);

            return result;
        }

        /// <summary>
        /// Вычисление месяца дней недели в выбранном году.
        /// </summary>
        public static int GetMonthByWeek(int year, int week)
        {
            // Week 53 is always mapped to December without any date calculation.
            if (week == 53)
                return 12;
            var firstThursdayOfYear = GetFirstThursdayOfYear(year);
            // The month is taken from the week's Thursday, so a week spanning two months goes to
            // the month holding its Thursday.
            var result = firstThursdayOfYear.AddWeeks(week - 1).Month;
            return result;
        }
    }
}
