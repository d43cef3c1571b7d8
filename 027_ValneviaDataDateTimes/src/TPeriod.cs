/*
 * Models a span of time as an integer count of a unit, with a separate flag for a "total" period.
 * It converts that span to seconds, to a legacy signed integer and to short text. Building from -1
 * or from the flag marks a period as total. Serialize and Deserialize map between instances and
 * strings such as "5d" or "total", and equality compares only the count and the unit.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Valnevia.Data.DateTimes
{
    [DataContract]
    public class TPeriod
    {
        /// <summary>
        /// Marks a total period and is persisted through the DataContract together with Unit and
        /// Duration.
        /// </summary>
        [DataMember] private bool _isTotal;

        public TPeriod()
        {
            Duration = 0;
            Unit = PeriodUnit.Seconds;
        }

        public TPeriod(int duration, PeriodUnit unit = PeriodUnit.Seconds)
        {
            Duration = duration;
            // A duration of -1 marks a total period, and Duration keeps -1 here, while the bool
            // constructor leaves it at 0.
            if (duration == -1)
                _isTotal = true;
            Unit = unit;
        }

        public TPeriod(bool isTotal)
        {
            _isTotal = isTotal;
            Unit = PeriodUnit.Seconds;
        }

        public TPeriod(TPeriod p)
        {
            _isTotal = p.IsTotal;
            Duration = p.Duration;
            // A -1 duration is promoted to total, so the copy is total even when the source flag
            // was false.
            if (p.Duration == -1)
                _isTotal = true;
            Unit = p.Unit;
        }

        [DataMember]
        public PeriodUnit Unit { get; set; }

        public bool IsTotal => _isTotal;

        [DataMember]
        public int Duration { get; set; }

        [IgnoreDataMember]
        public int TotalSeconds
        {
            get
            {
                switch (Unit)
                {
                    case PeriodUnit.Seconds:
                        return Duration;
                    case PeriodUnit.Days:
                        // Each day counts as 86400 seconds, e.g. 2 days gives 172800; Months and
                        // Years have no fixed length and reach the throw.
                        return Duration * 24 * 3600;
                    default:
                        throw new Exception($"Не могу определить количество секунд в периоде с типом {Unit}");
                }
            }
        }

        private const string TotalPeriodSerialiseString = "total";


        public static bool IsEquals(TPeriod p1, TPeriod p2)
        {
            if (ReferenceEquals(p1, p2))
                return true;
            if (p1 is null || p2 is null)
                return false;
            // IsTotal is not compared, so new TPeriod(true) equals NoPeriod, since both are 0
            // seconds.
            return p1.Duration == p2.Duration && p1.Unit == p2.Unit;
        }

        public virtual bool Equals(TPeriod other)
        {
            return IsEquals(this, other);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // The exact type must match, so an instance of a derived type never equals a base
            // instance.
            if (other.GetType() != GetType())
                return false;

            return IsEquals(this, (TPeriod) other);
        }

        public static bool operator ==(TPeriod period1, TPeriod period2)
        {
            return IsEquals(period1, period2);
        }

        public static bool operator !=(TPeriod period1, TPeriod period2)
        {
            return !IsEquals(period1, period2);
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as IsEquals, so equal periods get the same hash.
            return Duration * 397 ^ (int) Unit;
        }

        [IgnoreDataMember] public bool IsIndivisible => Duration == 0;

        /// <summary>
        /// Creates a new instance on each access, so changing one result does not affect another.
        /// </summary>
        public static TPeriod NoPeriod => new TPeriod(0, PeriodUnit.Seconds);

        public static TPeriod FromOldMannerPeriod(int p)
        {
            // In the legacy form a positive value means seconds and zero or a negative value means
            // months, e.g. -3 gives 3 months and 0 gives 0 months.
            return new TPeriod(Math.Abs(p), p > 0 ? PeriodUnit.Seconds : PeriodUnit.Months);
        }

        public int ToOldMannerPeriod()
        {
            switch (Unit)
            {
                case PeriodUnit.Seconds:
                case PeriodUnit.Days:
                    // Days collapse to seconds, so 1 day becomes 86400 and reads back through
                    // FromOldMannerPeriod as 86400 seconds; Years throw.
                    return TotalSeconds;
                case PeriodUnit.Months:
                    return -1 * Duration;
                default:
                    throw new Exception($"Не могу определить количество секунд в периоде с типом {Unit}");
            }
        }


        public string Serialize()
        {
            // A total period serializes without Unit or Duration, so both are reset on a round
            // trip through Deserialize.
            if (IsTotal)
                return TotalPeriodSerialiseString;
            switch (Unit)
            {
                case PeriodUnit.Seconds:
                    return $@"{Duration}";
                case PeriodUnit.Days:
                    return $@"{Duration}d";
                case PeriodUnit.Months:
                    return $@"{Duration}m";
                case PeriodUnit.Years:
                    return $@"{Duration}y";
                default:
                    throw new Exception($"Не могу сериализовать период с типом {Unit}");
            }
        }

        public static TPeriod Deserialize(string p)
        {
            // Null or empty text yields a zero-second period instead of an error.
            if (string.IsNullOrEmpty(p))
                return NoPeriod;
            if (p == TotalPeriodSerialiseString)
                return FromTotal();
            if (char.IsDigit(p.Last())) //просто число секунд
                return new TPeriod(Convert.ToInt32(p));
            // TrimEnd strips every trailing suffix character, so "5dd" reads as 5 days; a
            // non-numeric remainder makes Convert.ToInt32 throw, and "-1" produces a total period
            // through the constructor.
            if (p.Last() == 'd')
                return new TPeriod(Convert.ToInt32(p.TrimEnd('d')), PeriodUnit.Days);
            if (p.Last() == 'm')
                return new TPeriod(Convert.ToInt32(p.TrimEnd('m')), PeriodUnit.Months);
            if (p.Last() == 'y')
                return new TPeriod(Convert.ToInt32(p.TrimEnd('y')), PeriodUnit.Years);
            throw new Exception("Не могу десериализовать период " + p);
        }

        private static TPeriod FromTotal()
        {
            return new TPeriod(true);
        }

        public override string ToString()
        {
            // UnitToStr returns null for Years, which the interpolation prints as empty text,
            // giving e.g. "5 ".
            return $@"{Duration} {UnitToStr(Unit)}";
        }

        public static string UnitToStr(PeriodUnit periodUnit)
        {
            switch (periodUnit)
            {
                case PeriodUnit.Seconds:
                    return "сек";
                case PeriodUnit.Days:
                    return "дн";
                case PeriodUnit.Months:
                    return "мес";
            }

            return null;
        }

        public int GetTotalSecondsAllowNotAligned()
        {
            // Months have no fixed number of seconds, so -1 is returned instead of throwing; Years
            // still throw through TotalSeconds.
            if (Unit == PeriodUnit.Months)
                return -1;
            return TotalSeconds;
        }
    }
}
