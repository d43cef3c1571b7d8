using System;
using Valnevia.Data.Measures.CIM;


namespace Valnevia.Data.Measures
{
    /// <summary>
    /// Измерение
    /// </summary>
    public class Measure
    {
        /// <summary>
        /// Тип измерения
        /// </summary>
        public MeasureType Type;

        /// <summary>
        /// Интервал осреднения
        /// </summary>
        public IntervalType IntervalType;

        /// <summary>
        /// Значение измерения
        /// </summary>
        public double Value;

        /// <summary>
        /// Характер измерения
        /// </summary>
        public ValueInterpretation ValueInterpretation;

        /// <summary>
        /// Время начала интервала осреднения измерения
        /// </summary>
        public DateTime TimeBegin;

        /// <summary>
        /// Время окончания интервала осреднения измерения
        /// </summary>
        public DateTime TimeEnd;

        /// <summary>
        /// Причина
        /// </summary>
        public Reason Reason;

        /// <summary>
        /// Регистрация/Расчет
        /// </summary>
        public Source Source;

        /// <summary>
        /// Признак достоверности
        /// </summary>
        public Quality Quality;
        
        /// <summary>
        /// Leaves every field at its default value, including a null Quality.
        /// </summary>
        public Measure() { }
        
        /// <summary>
        /// Builds an instant reading: the interval is Current, the begin and end times both equal
        /// the timestamp, and the interpretation is RMS.
        /// </summary>
        public Measure(MeasureType type, double value, DateTime timestamp, Quality quality)
            : this(type, value, IntervalType.Current, timestamp, timestamp, ValueInterpretation.RMS, quality)
        {
        }

        public Measure(MeasureType type, double value, IntervalType interval, DateTime timeBegin, DateTime timeEnd, ValueInterpretation valueInterpretation, Quality quality)
        {
            Type = type;
            IntervalType = interval;
            Value = value;
            ValueInterpretation = valueInterpretation;
            TimeBegin = timeBegin;
            TimeEnd = timeEnd;
            Quality = quality;
            // Reason and Source are not parameters; every constructed measure starts as a periodic
            // SCADA reading, and callers override the fields afterwards.
            Reason = Reason.Period;
            Source = Source.SCADA;
        }
        
        /// <summary>
        /// Measure of one object's channel (version 4): the channel gives type, interval and
        /// interpretation, the times are kept in UTC.
        /// </summary>
        public Measure(MeasureChannelIdentity identity, double value, DateTimeOffset begin, DateTimeOffset end, Quality quality, Source source)
            : this(identity.ChannelDescription.Type, value, identity.ChannelDescription.IntervalType, begin.UtcDateTime, end.UtcDateTime, identity.ChannelDescription.ValueInterpretation, quality)
        {
            ObjectId = identity.ObjectId;
            Source = source;
        }

        /// <summary>
        /// Global id of the measured object (version 4 measures).
        /// </summary>
        public Guid ObjectId;

        public override string ToString()
        {
            // TimeBegin is left out of the text, so two measures that differ only in start time
            // print the same.
            return $"{Type} {IntervalType} {Value} {ValueInterpretation} {TimeEnd} {Quality}";
        }
    }

    /// <summary>
    /// Key that identifies a series by type, interval and interpretation, leaving out value and
    /// time.
    /// </summary>
    public readonly struct MeasureFullType
    {
        public readonly MeasureType Type;

        public readonly IntervalType Interval;

        public readonly ValueInterpretation Interpretation;

        public MeasureFullType(MeasureType type, IntervalType interval, ValueInterpretation interpretation)
        {
            Type = type;
            Interval = interval;
            Interpretation = interpretation;
        }
    }

    /// <summary>
    /// Units and Coefs are paired, so both arrays must be non-null, and the constructor enforces
    /// that.
    /// </summary>
    internal readonly struct MeasureUnitsWithK
    {
        public readonly MeasureUnitType[] Units;
        public readonly double[] Coefs;

        public MeasureUnitsWithK(MeasureUnitType[] units, double[] coefs)
        {
            Units = units ?? throw new ArgumentNullException(nameof(units));
            Coefs = coefs ?? throw new ArgumentNullException(nameof(coefs));
        }
    }
}
