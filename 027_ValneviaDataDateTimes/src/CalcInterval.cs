/*
 * Describes an interval with UTC bounds, a length counted in units and a time zone, convertible to
 * CalcInterval or TimeRange.
 */
using System;

namespace Valnevia.Data.DateTimes
{
    public interface IContinuousCalcInterval
    {
        DateTime StartUtc { get; }
        DateTime EndUtc { get; }
        int LengthInUnits { get; }
        PeriodUnit Units { get; }
        ValneviaTimeZone TimeZone { get; }
        CalcInterval GetCalcInterval();
        TimeRange GetTimeRange();
    }
}
