/*
 * Identifies a measurement channel of one object by pairing an integer object id with a
 * ChannelDescription, and gives the pair value equality so it can be used as a key in dictionaries
 * and sets. An instance can be built directly, from a Metering, or in bulk as every combination of
 * object ids and channels. Both fields are readonly, so an instance does not change after
 * construction.
 */
using Valnevia.Data.Measures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    [Serializable]
    [DataContract]
    public class IdentityChannelDescription : IEquatable<IdentityChannelDescription>
    {
        [DataMember]
        private readonly int _idObject;
        [DataMember]
        private readonly ChannelDescription _channel;

        public IdentityChannelDescription(int idObject, ChannelDescription channel)
        {
            _idObject = idObject;
            _channel = channel;
        }

        /// <summary>
        /// Builds the ChannelDescription from its three parts instead of taking a ready one.
        /// </summary>
        public IdentityChannelDescription(int idObject, MeasureType type, IntervalType intervalType, ValueInterpretation valueInterpretation)
        {
            _idObject = idObject;
            _channel = new ChannelDescription(type, intervalType, valueInterpretation);
        }

        public override string ToString()
        {
            return string.Format("Object id={0} {1}", _idObject, _channel);
        }

        /// <summary>
        /// Builds the cross product grouped by object: objects {1, 2} with channels {A, B} give
        /// (1,A), (1,B), (2,A), (2,B). An empty input on either side gives an empty list, and
        /// channels is enumerated again for each object.
        /// </summary>
        public static IList<IdentityChannelDescription> GetList(IEnumerable<int> objects, IEnumerable<ChannelDescription> channels)
        {
            return objects.SelectMany(o => channels, (o, ch) => new IdentityChannelDescription(o, ch)).ToList();
        }

        public static IdentityChannelDescription Of(Metering metering)
        {
            return new IdentityChannelDescription
                (metering.IdObject,
                 metering.Type,
                 metering.IntervalType,
                 metering.ValueInterpretation);
        }

        public static IList<IdentityChannelDescription> Of(IEnumerable<Metering> meterings)
        {
            return meterings.Select(metering => Of(metering)).ToList();
        }

        public override int GetHashCode()
        {
            // Multiplying the id by 397 before the XOR keeps the id from cancelling directly
            // against the channel hash; a null channel counts as 0.
            return (IdObject * 397) ^ (Channel?.GetHashCode() ?? 0);
        }

        public override bool Equals(object other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            if (other.GetType() != GetType()) return false;

            return Equals((IdentityChannelDescription)other);
        }

        public bool Equals(IdentityChannelDescription other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return IdObject == other.IdObject && Channel.Equals(other.Channel);
        }

        public static bool operator ==(IdentityChannelDescription id1, IdentityChannelDescription id2)
        {
            // Uses is null rather than == so the check does not call this operator again; when
            // either side is null the result is true only if both are null.
            if (id1 is null || id2 is null)
                return object.Equals(id1, id2);

            return id1.Equals(id2);
        }

        public static bool operator !=(IdentityChannelDescription id1, IdentityChannelDescription id2)
        {
            if (id1 is null || id2 is null)
                return !object.Equals(id1, id2);

            return !id1.Equals(id2);
        }

        public int IdObject => _idObject;
        public ChannelDescription Channel => _channel;
        public MeasureType Type => Channel.Type;
        public ValueInterpretation ValueInterpretation => Channel.ValueInterpretation;
        public IntervalType IntervalType => Channel.IntervalType;
    }
}
