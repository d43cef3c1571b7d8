using System;
using System.ComponentModel;

namespace Valnevia.Data.Measures
{
    /// <summary>
    /// Тип интервала измерения
    /// </summary>
    [Serializable]
    public enum IntervalType : byte
    {
        /// <summary>
        /// The numeric values follow declaration order and the type is a byte, so inserting or
        /// reordering members changes the stored values.
        /// </summary>
        [Description("Мгновенное значение")]
        Current,
        
        /// <summary>
        /// Profile intervals carry no fixed length here; their duration is defined outside this
        /// enum.
        /// </summary>
        [Description("Профиль 1")]
        Profile1,
        [Description("Профиль 2")]
        Profile2,
        [Description("Профиль 3")]
        Profile3,

        /// <summary>Часовой архив значений показателей</summary>
        [Description("Часовой архив")]
        Hour,

        /// <summary>Суточный архив значений показателей</summary>
        [Description("Суточный архив")]
        Day,

        /// <summary>Месячный архив значений показателей</summary>
        [Description("Месячный архив")]
        Month,

        /// <summary>Декадный архив значений показателей</summary>
        [Description("Декадный архив")]
        Decade,

        /// <summary>Временный расчетный архив дня по получасовкам</summary>
        [Description("Посменный архив")]
        Shift,

        /// <summary>
        /// Appended last so that earlier numeric values stay unchanged.
        /// </summary>
        [Description("Годовой архив")]
        Year,

        /// <summary>Секундный архив</summary>
        [Description("Секундный архив")]
        Second,

        /// <summary>Минутный архив</summary>
        [Description("Минутный архив")]
        Minute,

        /// <summary>Квартальный архив</summary>
        [Description("Квартальный архив")]
        Quarter
    }
}
