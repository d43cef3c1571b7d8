/*
 * Pairs an object id with a read-only list of measure types; the list is stored as passed, not
 * copied.
 */
using System.Collections.Generic;

namespace Valnevia.Measures
{
    public class ObjectMeteringTypes
    {
        public ObjectMeteringTypes(int objectId, IReadOnlyList<Data.Measures.MeasureType> measures)
        {
            ObjectId = objectId;
            Measures = measures;
        }

        public int ObjectId { get; }

        public IReadOnlyList<Data.Measures.MeasureType> Measures { get; }
    }
}
