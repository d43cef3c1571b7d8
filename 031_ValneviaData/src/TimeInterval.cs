/*
 * Immutable time range of two instants, with an open end stored as DateTimeOffset.MaxValue. The
 * checking constructor throws when the start is later than the end, so every instance has From <=
 * To.
 */
using System;
using Valnevia.Data.DateTimes;

namespace Valnevia.Data;

public readonly struct TimeInterval
{
    public readonly DateTimeOffset From;
    public readonly DateTimeOffset To;

    public TimeInterval(DateTimeOffset from, DateTimeOffset to)
    {
        if (from > to)
        {
            throw new ArgumentException(
                string.Format(Properties.Resources.FromTimeGreaterThenTo, from, to),
                nameof(from)
            );
        }

        From = from;
        To = to;
    }

    /// <summary>
    /// A null end becomes MaxValue, and the chained constructor still checks the order.
    /// </summary>
    public TimeInterval(DateTime from, DateTime? to)
        : this(
            from.ToDateTimeOffsetUtc(),
            to.HasValue ? to.Value.ToDateTimeOffsetUtc() : DateTimeOffset.MaxValue
        ) { }

    public TimeInterval(DateTimeOffset from)
    {
        From = from;
        To = DateTimeOffset.MaxValue;
    }
}
