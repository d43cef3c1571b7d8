/*
 * Time range that carries a coefficient and is serialized as a data contract of From, To and Coef.
 * An open end is stored as DateTimeOffset.MaxValue and comes back as null in the tuple
 * conversions, while Interval drops Coef and yields a checked TimeInterval.
 */
using System;
using System.Runtime.Serialization;
using Valnevia.Data.DateTimes;

namespace Valnevia.Data;

[DataContract]
public readonly struct TimeIntervalWithK
{
    [DataMember]
    public readonly DateTimeOffset From;

    [DataMember]
    public readonly DateTimeOffset To;

    [DataMember]
    public readonly double Coef;
    public TimeIntervalWithK(DateTimeOffset from, DateTimeOffset to, double coef)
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
        Coef = coef;
    }

    /// <summary>
    /// No order check is needed here because the source TimeInterval already holds From &lt;= To.
    /// </summary>
    public TimeIntervalWithK(TimeInterval interval, double coef)
    {
        From = interval.From;
        To = interval.To;
        Coef = coef;
    }

    public TimeIntervalWithK(DateTime from, DateTime? to, double coef)
    {
        From = from.ToDateTimeOffsetUtc();
        if (!to.HasValue)
        {
            To = DateTimeOffset.MaxValue;
        }
        else
        {
            To = to.Value.ToDateTimeOffsetUtc();
        }

        Coef = coef;
    }

    /// <summary>
    /// The coefficient of 1 equals SpaceDefaults.DefaultCoef.
    /// </summary>
    public TimeIntervalWithK(DateTimeOffset from)
    {
        From = from;
        To = DateTimeOffset.MaxValue;
        Coef = 1;
    }

    public static (DateTime, DateTime?) ToUtcInterval(TimeIntervalWithK t)
    {
        var from = t.From.UtcDateTime;
        // DateTimeOffset.MaxValue converts to DateTime.MaxValue, and DateTime.Equals compares only
        // ticks, so an open end returns null.
        var to = !DateTime.Equals(t.To.UtcDateTime, DateTime.MaxValue)
            ? t.To.UtcDateTime
            : (DateTime?)null;

        return (from, to);
    }

    public static (DateTimeOffset, DateTimeOffset?) ToNullableInterval(TimeIntervalWithK t)
    {
        var from = t.From;
        var to = !Equals(t.To, DateTimeOffset.MaxValue) ? t.To : (DateTimeOffset?)null;

        return (from, to);
    }

    /// <summary>
    /// Building through the checking constructor throws if From is later than To.
    /// </summary>
    public TimeInterval Interval => new(From, To);
}
