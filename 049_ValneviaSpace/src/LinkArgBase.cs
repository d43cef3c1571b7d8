using System;

namespace Valnevia.Space
{
    public class LinkArgBase
    {
        /// <summary>
        /// Equal to the literal 1 that the parameterless constructor assigns.
        /// </summary>
        public const double DefaultCoef = 1;

        public LinkArgBase(
            DateTimeOffset begin,
            DateTimeOffset end,
            double coef)
        {
            Begin = begin;
            End = end;
            Coef = coef;
        }

        /// <summary>
        /// Begin MinValue to End MaxValue with Coef 1, a link valid at all times.
        /// </summary>
        public LinkArgBase() 
        {
            Begin = DateTimeOffset.MinValue;
            End = DateTimeOffset.MaxValue;
            Coef = 1;
        }

        /// <summary>
        /// Дата начала действия связи
        /// </summary>
        public DateTimeOffset Begin { get; protected set; }
        /// <summary>
        /// Дата окончания действия связи
        /// </summary>
        public DateTimeOffset End { get; protected set; }
        /// <summary>
        /// Коэффициент связи
        /// </summary>
        public double Coef { get; protected set; }

        /// <summary>
        /// Связь Default
        /// </summary>
        public static readonly LinkArgBase Default = new LinkArgBase();
    }
}
