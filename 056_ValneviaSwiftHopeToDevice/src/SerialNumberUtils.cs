/*
 * Reads fixed positions of a 14-character serial number. Positions 6–7 hold a two-digit year, 8–9
 * a month or a week depending on the year, and 10–13 a through number. The date readers here and
 * the validity checks in the factory extensions rely on these same offsets.
 */
using System;
using System.Linq;


namespace Valnevia.Swift.HopeToDevice
{
    /// <summary>
    /// Утилиты для обработки серийных номеров.
    /// </summary>
    public static class SerialNumberUtils
    {
        /// <summary>
        /// Длина серийного номера.
        /// </summary>
        public const int SerialNumberLength = 14;

        /// <summary>
        /// Compared with the whole serial number by the factory extensions' exception check.
        /// </summary>
        internal const string ExceptionMK01Full = "50000013010001";

        /// <summary>
        /// Compared with everything after the first six characters of a serial whose prefix is
        /// found in the table.
        /// </summary>
        internal const string ExceptionMeterDate = "11010000";

        /// <summary>
        /// Получить строку, в котором содержится месяц выпуска устройства, а также год в формате, например, "08.2018".
        /// </summary>
        public static string SerialNumberToDate(string serialNumber)
        {
            // Any parse failure, including a null or too-short serial, is caught, and the input
            // string is returned unchanged.
            try
            {
                var fullYear = int.Parse(GetYearSubstring(serialNumber)) + 2000;
                var monthOrWeekStr = serialNumber.Substring(8, 2);
                var monthOrWeek = byte.Parse(monthOrWeekStr);


                // Example: year 19 with week 15: the first Thursday of 2019 is 3 January, and 14
                // weeks later is 11 April, so the result is "04.2019". Year 17 with "07" gives
                // "07.2017", and year 22 onward gives only the year.
                if (fullYear < 2018)
                {
                    return $"{monthOrWeekStr}.{fullYear}";
                }
                else if (fullYear < 2022)
                {
                    var month = DateTimeHelper.GetMonthByWeek(fullYear, monthOrWeek);
                    return $"{month.ToString().PadLeft(2, '0')}.{fullYear}";
                }
                else
                {
                    return $"{fullYear}";
                }
            }
            catch
            {
                return serialNumber;
            }
        }

        /// <summary>
        /// Схожий ли серийный номер на номер счетчика.
        /// </summary>
        public static bool IsLikeValneviaSerialNumber(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
            {
                return false;
            }

            if (serialNumber.Length == SerialNumberLength)
            {
                if (serialNumber.All(c => char.IsDigit(c)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Получить полную дату с серийнике из номера.
        /// </summary>
        public static string SerialNumberToYear(string serialNumber)
        {
            // A null serial throws NullReferenceException here, not ArgumentException.
            if (serialNumber.Length != SerialNumberLength)
            {
                throw new ArgumentException("wrong serial number");
            }

            return "20" +  GetYearSubstring(serialNumber);
        }

        /// <summary>
        /// Попробовать извлечь сквозной номер.
        /// </summary>
        public static bool TryGetThroughNumber(string serialNumber, out ushort throughNumber)
        {
            if (serialNumber == null || serialNumber.Length != SerialNumberLength)
            {
                throughNumber = 0;
                return false;
            }

            var substring = serialNumber.Substring(10, 4);
            // Four digits always fit a ushort. A non-digit character throws FormatException, since
            // only the length is checked.
            throughNumber = ushort.Parse(substring);
            
            return true;
        }

        /// <summary>
        /// Expects at least four digit characters: the first two are the year, the next two a month
        /// or a week. Non-digits make int.Parse throw.
        /// </summary>
        internal static bool IsDateStrValid(string dateStr)
        {
            var yearSubstring = dateStr.Substring(0, 2);
            var monthSubstring = dateStr.Substring(2, 2);

            var year = int.Parse(yearSubstring);
            var month = int.Parse(monthSubstring);

            if (year < 13)
            {
                return false;
            }

            var dateStrValid = false;

            // Example: "1600" fails because zero is outside both ranges, while "2053" passes as
            // week 53.
            if (year < 18 && month >= 1 && month <= 12)
            {
                dateStrValid = true;
            }
            else if (year >= 18 && month >= 1 && month <= 53)
            {
                dateStrValid = true;
            }

            return dateStrValid;
        }

        internal static string GetYearSubstring(string serialNumber) => serialNumber.Substring(6, 2);
        internal static string GetDateSubstring(string serialNumber) => serialNumber.Substring(6, 4);
    }
}
