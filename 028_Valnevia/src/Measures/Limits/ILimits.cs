using System;

namespace Valnevia.Measures.Limits
{
    /// <summary>
    /// Пределы измерений
    /// </summary>
    [Obsolete("Будет переделано")]
    public interface ILimits
    {
        /// <summary>
        /// Верхний предупредительный
        /// </summary>
        double UpperWarning { get; }

        /// <summary>
        /// Нижний предупредительный
        /// </summary>
        double LowerWarning { get; }

        /// <summary>
        /// Верхний аварийный
        /// </summary>
        double UpperEmergency { get; }

        /// <summary>
        /// Нижний аварийный
        /// </summary>
        double LowerEmergency { get; }


    }
}
