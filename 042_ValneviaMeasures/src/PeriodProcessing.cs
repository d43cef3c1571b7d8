/*
 * Describes how measures are processed, as a period, a processing type, optional filters and a
 * time-zone offset in minutes, serialized through its private DataMember fields. The constructors
 * and SetPeriod store a new TPeriod built from the given one rather than the given reference. The
 * copy constructor also builds new Filters when the source has them. Equality and hashing use
 * type, period and filters but not the time-zone minutes, so two instances that differ only in
 * offset compare equal.
 */
using System;
using Valnevia.Data.DateTimes;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    /// <summary>
    /// Задает обработку, которую необходимо применить к измерениям
    /// </summary>
    [DataContract]
    public class PeriodProcessing
    {
        /// <summary>
        /// Shared ready-made instances with no period; NoneProcessing, LastProcessing and
        /// FirstProcessing differ only in type.
        /// </summary>
        public static readonly PeriodProcessing NoneProcessing = new PeriodProcessing(TPeriod.NoPeriod, ProcessingType.None);

        public static readonly PeriodProcessing LastProcessing = new PeriodProcessing(TPeriod.NoPeriod, ProcessingType.Last);

        public static readonly PeriodProcessing FirstProcessing = new PeriodProcessing(TPeriod.NoPeriod, ProcessingType.First);

        /// <summary>
        /// Leaves _type at its default None, _filters null and the offset at zero.
        /// </summary>
        public PeriodProcessing()
        {
            _period = TPeriod.NoPeriod;
        }

        public PeriodProcessing(TPeriod period, ProcessingType type)
        {
            _period = new TPeriod(period);
            _type = type;
        }

        /// <summary>
        /// A null filters argument leaves Filters null rather than creating an empty set.
        /// </summary>
        public PeriodProcessing(TPeriod period, ProcessingType type, Filters filters) : this(period, type)
        {
            if (filters != null)
                _filters = new Filters(filters);
        }

        public PeriodProcessing(TPeriod period, ProcessingType type, int processingTZMinutes) : this(period, type)
        {
            _processingTZMinutes = processingTZMinutes;
        }

        /// <summary>
        /// pp must not be null; when its Filters are null they stay null here, and the offset is
        /// carried over as well.
        /// </summary>
        public PeriodProcessing(PeriodProcessing pp)
        {
            _period = new TPeriod(pp.Period);
            _type = pp.Type;
            _filters = pp.Filters != null ? new Filters(pp.Filters) : null;
            _processingTZMinutes = pp.ProcessingTZMinutes;
        }

        /// <summary>
        /// Период для обработки. Старт конечно ... инклюзив, конец ... эксклюзив
        /// </summary>
        public TPeriod Period
        {
            get => _period;
        }

        public int ProcessingTZMinutes
        {
            get => _processingTZMinutes;
        }

        /// <summary>
        /// Метод обработки
        /// </summary>
        public ProcessingType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Null when no filters were given.
        /// </summary>
        public Filters Filters
        {
            get { return _filters; }
        }


        /// <summary>
        /// _filters is readonly, so type, period and offset can change after construction but
        /// filters cannot.
        /// </summary>
        public void SetType(ProcessingType type)
        {
            _type = type;
        }

        public void SetPeriod(TPeriod period)
        {
            _period = new TPeriod(period);
        }

        public void SetProcessingTZMinutes(int processingTZMinutes)
        {
            _processingTZMinutes = processingTZMinutes;
        }

        public virtual bool Equals(PeriodProcessing other)
        {
            if (other is null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Periods compare through TPeriod.IsEquals and filters through the == operator;
            // ProcessingTZMinutes is not compared.
            return Type == other.Type
                && TPeriod.IsEquals(Period, other.Period)
                && Filters == other.Filters;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR: for Type Avg (2) the first step is 794 ^ the period
            // hash, then that value times 397 is XORed with the filters hash, where null filters
            // give 0.
            return ((int)Type * 397 ^ Period.GetHashCode()) * 397 ^ (Filters?.GetHashCode() ?? 0);
        }

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Requires exactly the same runtime type, so through this overload a derived-class
            // instance never equals a plain PeriodProcessing.
            if (other.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((PeriodProcessing)other);
        }

        public override string ToString()
        {
            // Null filters print as empty text after the last comma.
            return $"{_type}, {_period}, {_filters}";
        }

        #region Data

        [DataMember]
        TPeriod _period;

        [DataMember]
        int _processingTZMinutes;

        [DataMember]
        ProcessingType _type;

        [DataMember]
        readonly Filters _filters;

        #endregion
    }
}
