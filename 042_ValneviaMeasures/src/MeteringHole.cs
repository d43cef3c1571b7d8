/*
 * Describes a gap in stored meterings: a channel identity (object, measure type, interval type,
 * value interpretation) and a begin and end time, all fixed at construction. The two convenience
 * constructors build a new IdentityChannelDescription and chain to the main one. No check is made
 * that begin precedes end.
 */
using System;
using System.Runtime.Serialization;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
    [Serializable]
    [DataContract]
	public class MeteringHole
	{
        [DataMember]
		private readonly IdentityChannelDescription _identity;
        [DataMember]
        private readonly DateTime _begin;
        [DataMember]
        private readonly DateTime _end;

	    public MeteringHole(IdentityChannelDescription identity, DateTime begin, DateTime end)
	    {
	        _identity = identity;
	        _begin = begin;
	        _end = end;
	    }

	    /// <summary>
	    /// Requires a non-null channel. Its type, interval type and value interpretation are copied
	    /// into a new identity together with the object id.
	    /// </summary>
	    public MeteringHole(int objectId, ChannelDescription channel, DateTime begin, DateTime end) : this(objectId, channel.Type, channel.IntervalType, channel.ValueInterpretation, begin, end)
	    {
	    }

	    public MeteringHole(int objectId, MeasureType type, IntervalType intervalType, ValueInterpretation valueInterpretation, DateTime begin, DateTime end) : this((new IdentityChannelDescription(objectId, type, intervalType, valueInterpretation)), begin, end)
	    {
	    }

	    public IdentityChannelDescription Identity => _identity;

	    public DateTime Begin => _begin;

	    public DateTime End => _end;
	}
}
