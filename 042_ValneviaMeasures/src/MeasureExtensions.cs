/*
 * Converts int-keyed metering records into Guid-keyed measures and resolves a measure type to its
 * space object definition. The Metering2 path looks up the object id in a map and fails if it is
 * missing. The Metering path takes an identity already built by the caller.
 */
using Valnevia.Data.DateTimes;
using Valnevia.Data.Measures.CIM;
using Quality = Valnevia.Data.Measures.CIM.Quality;
using CimQuality = Valnevia.Data.Measures.CIM.Quality;
using Valnevia.Data.Space;
using Valnevia.Measures.Properties;
using System;
using System.Collections.Generic;

namespace Valnevia.Measures
{

    public static class MeasureExtensions
    {
        public static IObjectDefinition GetDefinition(this Data.Measures.MeasureType measureType, ISpaceDictionary dictionary)
        {
            // The enum's numeric value is used as the object id in the dictionary.
            return dictionary.GetObjectByID((int)measureType);
        }

        public static Data.Measures.Measure ToVersion4(this Metering2 measure, IReadOnlyDictionary<int, Guid> objectsIdsMap)
        {
            if (!objectsIdsMap.TryGetValue(measure.Identity.IdObject, out Guid objectId))
            {
                throw new InvalidOperationException(string.Format(Resources.SourceOfMeteringWithIdNotFound, measure.Identity.IdObject));
            }

            var identity = new Data.Measures.MeasureChannelIdentity(objectId, measure.Identity.Channel.ToVersion4());
            return new Data.Measures.Measure(identity, measure.Value, measure.Begin.ToDateTimeOffsetUtc(), measure.End.ToDateTimeOffsetUtc(), measure.Quality.ToVersion4(), measure.Source);
        }

        public static DbMeasure ToVersion4Db(this Metering2 measure, IReadOnlyDictionary<int, Guid> objectsIdsMap)
        {
            // Reuses ToVersion4, so it fails the same way on an unmapped id, and adds the record's
            // InsertTime.
            return new DbMeasure(measure.ToVersion4(objectsIdsMap), measure.InsertTime);
        }

        public static Data.Measures.Measure ToVersion4(this Metering metering, Data.Measures.MeasureChannelIdentity identity)
        {
            // A missing value is stored as 0.0, the same as a zero reading.
            return new Data.Measures.Measure(
                identity,
                metering.Value.HasValue? metering.Value.Value: 0.0,
                metering.TimeBegin.ToDateTimeOffsetUtc(),
                metering.TimeEnd.ToDateTimeOffsetUtc(),
                metering.Quality.ToVersion4(),
                metering.Source);
        }

        public static CimQuality ToVersion4(this Quality cimQuality)
        {
            // Quality and CimQuality alias the same type, so this builds a new instance with the
            // same InternalQuality and Source.
            return new CimQuality(cimQuality.InternalQuality, cimQuality.Source);
        }
    }
}
