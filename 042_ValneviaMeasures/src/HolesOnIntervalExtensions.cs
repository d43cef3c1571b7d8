/*
 * Rekeys a dictionary of hole lists from int object ids to Guids and converts each hole with the
 * same map.
 */
using Valnevia.Measures.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Measures
{
    public static class HolesOnIntervalExtensions
    {
        public static HolesOnInterval ToVersion4(this IReadOnlyDictionary<int, List<MeteringHole>> v3, IReadOnlyDictionary<int, Guid> objectsIdsMap)
        {
            return new HolesOnInterval(v3.ToDictionary(
                x => {
                    // An unmapped key throws InvalidOperationException; two int keys mapping to
                    // one Guid make ToDictionary throw ArgumentException.
                    if (!objectsIdsMap.TryGetValue(x.Key, out Guid objectId))
                    {
                        throw new InvalidOperationException(string.Format(Resources.SourceOfMeteringWithIdNotFound, x.Key));
                    }

                    return objectId;
                },
                x => (IReadOnlyList<Hole>)x.Value.Select(v => v.ToVersion4(objectsIdsMap)).ToArray()));
        }
    }
}
