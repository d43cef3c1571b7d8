/*
 * Restricts which objects a search returns, using an object filter and optional constraints on
 * incoming and outgoing linked objects.
 */
namespace Valnevia.Space
{
    public class ObjectsConstraints
    {
        /// <summary>
        /// Shared instance that accepts all objects and sets no link constraints.
        /// </summary>
        public static readonly ObjectsConstraints Any = new(ObjectsFilter.All);

        public ObjectsConstraints(
            ObjectsFilter? objectsFilter = null, 
            LinkedObjectsContraints? incomeContraints = null, 
            LinkedObjectsContraints? outcomeContraints = null)
        {
            ObjectsFilter = objectsFilter ?? ObjectsFilter.All;
            // Omitted link constraints stay null rather than defaulting to a filter.
            IncomingObjectsContraints = incomeContraints;
            OutcomingObjectsContraints = outcomeContraints;
        }

        public static ObjectsConstraints ByFilter(ObjectsFilter objectsFilter) => new(objectsFilter);

        public ObjectsFilter ObjectsFilter { get; }
        public LinkedObjectsContraints? IncomingObjectsContraints { get; }
        public LinkedObjectsContraints? OutcomingObjectsContraints { get; }
    }
}
