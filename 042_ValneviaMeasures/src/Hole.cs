/*
 * Holds a gap in a measure channel between two instants. The constructor rejects bounds whose UTC
 * offsets differ, e.g. +00:00 and +03:00, with an ArgumentException.
 */
using Valnevia.Measures.Properties;
using System;

namespace Valnevia.Measures
{
    public readonly struct Hole
    {
        public Hole(DateTimeOffset begin, DateTimeOffset end, Data.Measures.MeasureChannelIdentity measureIdentity)
        {
            // Only offsets are compared; a Begin later than End is not rejected.
            if(begin.Offset != end.Offset)
            {
                throw new ArgumentException(String.Format(Resources.ArgumentsMustBeAtSameUtcOffset, nameof(begin), nameof(end)));
            }
            Begin = begin;
            End = end;
            MeasureIdentity = measureIdentity;
        }

        public DateTimeOffset Begin { get; }

        public DateTimeOffset End { get; }

        public Data.Measures.MeasureChannelIdentity MeasureIdentity { get; }
    }
}
