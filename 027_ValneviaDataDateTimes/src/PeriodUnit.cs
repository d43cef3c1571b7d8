using System;

namespace Valnevia.Data.DateTimes
{
    [Serializable]
    public enum PeriodUnit
    {
        /// <summary>
        /// The text form adds no suffix for seconds, "d" for days, "m" for months and "y" for
        /// years.
        /// </summary>
        Seconds, //секунды
        Days, //календарные сутки
        /// <summary>
        /// The legacy integer form holds months as a negated count.
        /// </summary>
        Months, //календарные месяцы
        Years //календарные годы
    }
}
