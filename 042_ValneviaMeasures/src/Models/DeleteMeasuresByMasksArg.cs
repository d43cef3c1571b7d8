/*
 * Holds channel masks, an optional UTC interval and a maximum count for deleting measures by mask;
 * construction rejects non-null bounds whose Kind is not Utc.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Measures.Models;

public class DeleteMeasuresByMasksArg
{
    public DeleteMeasuresByMasksArg(
        IReadOnlyList<MeasureChannelIdentityMask> channelsMasks,
        DateTime? intervalBegin,
        DateTime? intervalEnd,
        long maxCount)
    {

        // ChannelsMasks and MaxCount are stored unchecked, so null masks and zero or negative
        // counts are accepted here.
        ChannelsMasks = channelsMasks;
        // A null bound passes this check and stays null, while a non-null Local or Unspecified
        // value throws with the parameter name.
        if (intervalBegin != null && intervalBegin.Value.Kind != DateTimeKind.Utc)
            throw new ArgumentException("kind must be utc", nameof(intervalBegin));

        IntervalBegin = intervalBegin;
        if (intervalEnd != null && intervalEnd.Value.Kind != DateTimeKind.Utc)
            throw new ArgumentException("kind must be utc", nameof(intervalEnd));

        IntervalEnd = intervalEnd;
        MaxCount = maxCount;
    }

    public IReadOnlyList<MeasureChannelIdentityMask> ChannelsMasks { get; }
    public DateTime? IntervalBegin { get; }
    public DateTime? IntervalEnd { get; }
    public long MaxCount { get; }
}
