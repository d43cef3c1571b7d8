/*
 * Represents one measured value of an object channel over the span from Begin to End, with the
 * time it was inserted, a Quality and a Source, and is marked obsolete in favour of Measure. The
 * constructors build it from parts, from another Metering2, from a Metering, or by moving another
 * Metering2's readings to a new object and channel. Equality and hashing cover all seven stored
 * parts. The fields carry DataMember, so serialization works on the fields rather than on the
 * properties.
 */
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Validity = Valnevia.Data.Measures.Validity;
using System;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    [Serializable]
    [DataContract]
    [Obsolete("Переходим на Measure")]
    public class Metering2 : IEquatable<Metering2>
    {
        [DataMember]
        private readonly IdentityChannelDescription _identity;

        [DataMember]
        private DateTime _begin;

        [DataMember]
        private DateTime _end;

        [DataMember]
        private DateTime _insertTime;

        [DataMember]
        private double _value;

        [DataMember]
        private Quality _quality;

        [DataMember]
        private int _source;

        /// <summary>
        /// Leaves Identity null and all times at their defaults; only Quality is filled, so the
        /// Validity property has an object to work on.
        /// </summary>
        public Metering2()
        {
            Quality = new Quality();
        }

        /// <summary>
        /// Maps the legacy Validity to a CIM Quality and sets the source to Source.FromBalanceOf.
        /// </summary>
        public Metering2(int objectId, ChannelDescription channel, DateTime begin, DateTime end, DateTime insertTime, Validity validity, double value)
          : this(objectId, channel, begin, end, insertTime, Source.FromBalanceOf, validity.ToCimQuality(), value)
        {
        }

        /// <summary>
        /// Shares the Identity reference, whose fields are readonly, but takes Quality through
        /// Clone so the two meterings do not hold the same Quality object; a null Quality stays
        /// null.
        /// </summary>
        public Metering2(Metering2 metering)
        {
            if (metering == null)
                throw new ArgumentNullException("metering");

            _identity = metering.Identity;
            _begin = metering.Begin;
            _end = metering.End;
            _insertTime = metering.InsertTime;
            _value = metering.Value;
            Source = metering.Source;
            Quality = metering.Quality?.Clone();
        }

        public Metering2(int objectId, ChannelDescription channel, DateTime begin, DateTime end, DateTime insertTime, Source source, Quality quality, double value)
        {
            _identity = new IdentityChannelDescription(objectId, channel);
            _begin = begin;
            _end = end;
            _insertTime = insertTime;

            Source = source;
            Quality = quality;
            _value = value;
        }

        /// <summary>
        /// A missing Value on the Metering becomes 0 through GetValueOrDefault.
        /// </summary>
        public Metering2(Metering metering)
            : this(metering.IdObject, metering.Channel, metering.TimeBegin, metering.TimeEnd, metering.TimeInsert, metering.Source, metering.Quality.Clone(), metering.Value.GetValueOrDefault())
        {
        }

        /// <summary>
        /// Keeps the times, value, source and a cloned quality of the given metering but attaches
        /// them to a new object id and channel.
        /// </summary>
        public Metering2(int objectId, ChannelDescription channel, Metering2 metering)
            : this(objectId, channel, metering.Begin, metering.End, metering.InsertTime, metering.Source, metering.Quality?.Clone(), metering.Value)
        {
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((Metering2)obj);
        }

        public bool Equals(Metering2 other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Identity.Equals(other.Identity) &&
                   Begin.Equals(other.Begin) &&
                   End.Equals(other.End) &&
                   InsertTime.Equals(other.InsertTime) &&
                   Value.Equals(other.Value) &&
                   Quality.Equals(other.Quality) &&
                   Source.Equals(other.Source);
        }

        public override int GetHashCode()
        {
            // Plain XOR of all seven hashes, covering the same parts that Equals compares.
            return Identity.GetHashCode() ^ Begin.GetHashCode() ^
                   End.GetHashCode() ^
                   InsertTime.GetHashCode() ^
                   Value.GetHashCode() ^
                   Quality.GetHashCode() ^
                   Source.GetHashCode();
        }

        public static bool operator ==(Metering2 m1, Metering2 m2)
        {
            if (m1 is null || m2 is null)
                return object.Equals(m1, m2);

            return m1.Equals(m2);
        }

        public static bool operator !=(Metering2 m1, Metering2 m2)
        {
            if (m1 is null || m2 is null)
                return !object.Equals(m1, m2);

            return !m1.Equals(m2);
        }

        public IdentityChannelDescription Identity => _identity;

        public DateTime Begin
        {
            get { return _begin; }
            set { _begin = value; }
        }

        public DateTime End
        {
            get { return _end; }
            set { _end = value; }
        }

        public DateTime InsertTime
        {
            get { return _insertTime; }
            set { _insertTime = value; }
        }

        [Obsolete("Use Quality.Validity")]
        public Validity Validity
        {
            get { return _quality.ToStatus(); }
            // Writes through to the Quality object rather than to a field of its own, so the value
            // stored is whatever MeasuresExtentions maps the Validity to.
            set { _quality.InternalQuality = MeasuresExtentions.GetQualityInternalFromValidity(value); }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Quality Quality
        {
            get { return _quality; }
            set { _quality = value; }
        }
        public Source Source
        {
            // The stored int is narrowed to a byte before the enum cast, so only its low 8 bits
            // count: 258 reads back as (Source)2.
            get { return (Source)(byte)_source; }
            set { _source = (int)value; }
        }

        public override string ToString()
        {
            // Shows the end time but not Begin, InsertTime, Quality or Source.
            return $"{End}, {Value}, {Identity.IdObject}, {Identity.Channel.Type}, {Identity.Channel.IntervalType}, {Identity.ValueInterpretation}";
        }
    }
}
