/*
 * Converts measure-query arguments, their target points and their channel descriptions between the
 * Guid-keyed form and the int-keyed form. The request-level methods drop points whose object id is
 * absent from the map, then call the per-point converters, which index the map directly. The
 * interval and period processing are copied across. IsNotLimitedInterval detects a request
 * spanning the whole DateTimeOffset range.
 */
using Valnevia.Data.DateTimes;
using Valnevia.Data.Measures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Measures
{
    public static class GetMeasuresArgsExtensions
    {
        public static MeteringsRequest3 ToVersion3(this GetMeasuresArgs v4, IReadOnlyDictionary<Guid, int> objectsIdMap)
        {
            var requestPoints = v4.Points
                .Where(x => objectsIdMap.ContainsKey(x.ObjectId))
                .Select(x => x.ToVersion3(objectsIdMap));
            // The method group binds to the MeasureChannelDescription overload of ToVersion3
            // below.
            var channels = v4.Channels.Select(ToVersion3);

            var version3 = new MeteringsRequest3(requestPoints, channels);
            // ToUniversalTime().DateTime yields the UTC clock value with Kind Unspecified, unlike
            // UtcDateTime, which yields Kind Utc.
            version3.SetInterval(v4.Begin.ToUniversalTime().DateTime, v4.End.ToUniversalTime().DateTime);
            version3.SetPeriodProcessing(v4.PeriodProcessing);

            return version3;
        }

        public static GetMeasuresArgs ToVersion4(this MeteringsRequest3 v3, IReadOnlyDictionary<int, Guid> objectsIdMap)
        {
            // ToArray runs the map lookups here, so later changes to the map do not affect the
            // result.
            var points = v3.RequestPoints
                .Where(x => objectsIdMap.ContainsKey(x.ObjectId))
                .Select(x => x.ToVersion4(objectsIdMap))
                .ToArray();

            var channels = v3.Channels.Select(ToVersion4).ToArray();

            return new GetMeasuresArgs(points, channels, v3.Begin.ToDateTimeOffsetUtc(), v3.End.ToDateTimeOffsetUtc(), v3.PeriodProcessing);
        }

        public static MeasureChannelDescription ToVersion4(this ChannelDescription value)
        {
            return new MeasureChannelDescription(value.Type, value.IntervalType, value.ValueInterpretation);
        }


        public static bool IsNotLimitedInterval(this GetMeasuresArgs args)
        {
            // True only for the full range; a request with just one open bound counts as limited.
            return args.Begin == DateTimeOffset.MinValue
                && args.End == DateTimeOffset.MaxValue;
        }

        public static RequestPoint3 ToVersion3(this TargetPoint value, IReadOnlyDictionary<Guid, int> objectsIdMap)
        {
            // Indexes the map directly, so an id that is not present throws KeyNotFoundException.
            return new RequestPoint3(objectsIdMap[value.ObjectId], value.PointAggregation);
        }

        public static TargetPoint ToVersion4(this RequestPoint3 value, IReadOnlyDictionary<int, Guid> objectsIdMap)
        {
            return new TargetPoint(objectsIdMap[value.ObjectId], value.PointAggregation);
        }

        public static ChannelDescription ToVersion3(this MeasureChannelDescription value)
        {
            return new ChannelDescription(value.Type, value.IntervalType, value.ValueInterpretation);
        }
    }
}
