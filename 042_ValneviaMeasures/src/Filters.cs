/*
 * Holds an immutable filter of optional minimum and maximum bounds, optional min/max intervals, a
 * list of validity states and a flag that defaults to true, all serialized as data-contract
 * fields. Each constructor fills a different subset of the fields and leaves the rest null. The
 * copy constructor builds new arrays from another instance. Equality compares the bounds, the flag
 * and the validity states counted without regard to order, and the hash code and both operators
 * follow those rules.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
    [DataContract]
    public class Filters
    {
        [DataMember]
        private readonly double? _minValue;

        [DataMember]
        private readonly double? _maxValue;

        [DataMember]
        private readonly FiltersMinMax[] _minMaxIntervals;

        [DataMember]
        private readonly Validity[] _validity;

        [DataMember]
        private readonly bool _isInValidity;

        /// <summary>
        /// Bounds, intervals and validity stay null, and only the flag is set, to true.
        /// </summary>
        public Filters()
        {
            _isInValidity = true;
        }

        public Filters(double? minValue, double? maxValue, System.Collections.Generic.IEnumerable<Validity> validityList, bool isInValidity)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            // A null list leaves the field null rather than empty, and Equals treats null as
            // different from an empty array because their counts compare as null versus 0.
            _validity = validityList?.ToArray();
            _isInValidity = isInValidity;
        }

        public Filters(System.Collections.Generic.IEnumerable<FiltersMinMax> minMaxIntervals, System.Collections.Generic.IEnumerable<Validity> validityList, bool isInValidity)
        {
            _minMaxIntervals = minMaxIntervals?.ToArray();
            _validity = validityList?.ToArray();
            _isInValidity = isInValidity;
        }

        public Filters(System.Collections.Generic.IEnumerable<Validity> validityList, bool isInValidity)
        {
            _validity = validityList?.ToArray();
            _isInValidity = isInValidity;
        }

        /// <summary>
        /// ToArray gives this instance new arrays, so later changes to slots in the source's arrays
        /// don't show up here.
        /// </summary>
        public Filters(Filters filters)
        {
            if (filters == null)
            {
                throw new ArgumentNullException(nameof(filters));
            }

            _minValue = filters.MinValue;
            _maxValue = filters.MaxValue;
            _validity = filters.Validity?.ToArray();
            _isInValidity = filters.IsInValidity;
            _minMaxIntervals = filters.MinMaxIntervals?.ToArray();
        }

        public FiltersMinMax[] MinMaxIntervals => _minMaxIntervals;

        public double? MinValue => _minValue;

        public double? MaxValue => _maxValue;

        public Validity[] Validity => _validity;

        public bool IsInValidity => _isInValidity;

        /// <summary>
        /// The == operator reaches this overload directly, because its right operand is typed as
        /// Filters.
        /// </summary>
        public virtual bool Equals(Filters other)
        {
            if ((object) other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // MinMaxIntervals are not compared. Validity matches when both lists hold the same
            // states the same number of times, in any order (both null counts as equal).
            return MinValue == other.MinValue
                && MaxValue == other.MaxValue
                && IsInValidity == other.IsInValidity
                && Validity?.Count() == other.Validity?.Count()
                && (Validity?.All(v => Validity.Count(x => object.Equals(x, v)) == other.Validity.Count(x => object.Equals(x, v))) ?? true);
        }

        /// <summary>
        /// The bounds are truncated to int before mixing, so MinValue 2.7 and 2.2 both contribute
        /// 2. That keeps equal filters on equal hashes but lets unequal ones collide.
        /// </summary>
        public override int GetHashCode()
        {
            return (((((int)MinValue.GetValueOrDefault()) * 397) ^ (int)MaxValue.GetValueOrDefault()) * 397 ^ (IsInValidity ? 1 : 0)) * 397 ^ (Validity?.GetSumOfHashCodes() ?? 0);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // An exact runtime type match is required, so a subclass instance never equals a base
            // instance through this path.
            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals((Filters) other);
        }

        /// <summary>
        /// Only the two bounds are shown, and a null bound prints as empty, as in ", 5".
        /// </summary>
        public override string ToString() => $"{_minValue}, {_maxValue}";

        public static bool operator ==(Filters a, Filters b)
        {
            if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
            {
                return true;
            }

            // Exactly one side is null here, so Equals is only ever called with a non-null
            // argument.
            if (ReferenceEquals(a, null) && !ReferenceEquals(b, null) || !ReferenceEquals(a, null) && ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Filters a, Filters b)
        {
            return !(a == b);
        }
    }
}
