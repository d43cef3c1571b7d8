/*
 * Converts hole-query arguments between the Guid-keyed form and the int-keyed form, translating
 * object ids through a caller-supplied map in either direction. Object ids missing from the map
 * are dropped instead of reported. Channel descriptions are converted one by one through their own
 * ToVersion3/ToVersion4 extensions.
 */
using Valnevia.Data.DateTimes;
using Valnevia.Data.Measures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Measures
{
    public static class GetHolesArgsExtensions
    {
        public static MeteringHolesRequestParams ToVersion3(this GetHolesArgs v4, IReadOnlyDictionary<Guid, int> objectIdMap)
        {
            var result = new MeteringHolesRequestParams(
                v4.ChannelDescriptions.Select(x => x.ToVersion3()),
                v4.Begin.UtcDateTime,
                v4.End.UtcDateTime
                );

            // Filtering first keeps the indexer in Select from throwing on unknown ids.
            var objectIds = v4.ObjectIds
                .Where(x => objectIdMap.ContainsKey(x))
                .Select(x => objectIdMap[x])
                ;
            result.AddObjects(objectIds);
            return result;
        }


        public static GetHolesArgs ToVersion4(this MeteringHolesRequestParams v3, IReadOnlyDictionary<int, Guid> objectIdMap)
        {
            var objectIds = v3.ObjectIds.Where(objectIdMap.ContainsKey)
                .Select(x => objectIdMap[x]);

            var channelDescriptions = v3.Channels.Select(x => x.ToVersion4());

            return new GetHolesArgs(v3.Begin.ToDateTimeOffsetUtc(), v3.End.ToDateTimeOffsetUtc(), objectIds, channelDescriptions);
        }
    }
}
