/*
 * Converts single holes between the Guid-keyed and int-keyed forms, throwing
 * InvalidOperationException when the object id is absent from the map. Channel descriptions are
 * converted with the extensions in GetMeasuresArgsExtensions. Bounds are normalized to UTC in both
 * directions.
 */
using Valnevia.Data.DateTimes;
using Valnevia.Measures.Properties;
using System;
using System.Collections.Generic;

namespace Valnevia.Measures
{
    public static class MeasureHoleExtensions
    {
        public static MeteringHole ToVersion3(this Hole v4, IReadOnlyDictionary<Guid, int> objectIdMap)
        {
            if (!objectIdMap.TryGetValue(v4.MeasureIdentity.ObjectId, out int objectId))
            {
                throw new InvalidOperationException(string.Format(Resources.SourceOfMeteringWithIdNotFound, v4.MeasureIdentity.ObjectId));
            }

            var channel = v4.MeasureIdentity.ChannelDescription.ToVersion3();
            // UtcDateTime converts each bound to its UTC instant, so 12:00 at +03:00 becomes 09:00
            // with Kind Utc.
            return new MeteringHole(new IdentityChannelDescription(objectId, channel), v4.Begin.UtcDateTime, v4.End.UtcDateTime);
        }

        public static Hole ToVersion4(this MeteringHole v3, IReadOnlyDictionary<int, Guid> objectIdMap)
        {
            if (!objectIdMap.TryGetValue(v3.Identity.IdObject, out Guid objectId))
            {
                throw new InvalidOperationException(string.Format(Resources.SourceOfMeteringWithIdNotFound, v3.Identity.IdObject));
            }

            var channel = v3.Identity.Channel.ToVersion4();
            // The Hole constructor requires equal offsets, which the UTC conversion below
            // guarantees.
            var measureIdentity = new Data.Measures.MeasureChannelIdentity(objectId, channel);
            // Both bounds get a zero offset: Utc and Unspecified values are taken as UTC,
            // Local values are converted to UTC first.
            return new Hole(v3.Begin.ToDateTimeOffsetUtc(), v3.End.ToDateTimeOffsetUtc(), measureIdentity);
        }
    }
}
