/*
 * Keeps a set of interval types and measure types as plain integer arrays for serialization. The
 * constructor converts each enum value to an int. Each read of Intervals or Channels casts the
 * stored integers back to the enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
    [Serializable]
    [DataContract]
    public class AvailableChannels
    {
        [DataMember]
        private readonly int[] _intervals;

        [DataMember]
        private readonly int[] _channels;

        public AvailableChannels(IEnumerable<IntervalType> intervals, IEnumerable<MeasureType> channels)
        {
            _intervals = intervals.Select(t => Convert.ToInt32(t)).ToArray();
            _channels = channels.Select(t => Convert.ToInt32(t)).ToArray();
        }

        /// <summary>
        /// The result is deferred, so each enumeration casts the stored array again.
        /// </summary>
        public IEnumerable<IntervalType> Intervals => _intervals.Select(i => (IntervalType)i);

	    public IEnumerable<MeasureType> Channels => _channels.Select(c => (MeasureType)c);
    }
}
