/*
 * Describes which objects take part in a replace: one filter for owners, one for targets, and the
 * link direction between them. OneToOne builds each filter from a single type and defaults the
 * direction to Down. PointCounterReplace filters owners to ObjectConsts.ТочкаУчетаРесурса and
 * targets to the meter types the dictionary lists for a point.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;

namespace Valnevia.Space.Replaces;

public class HistoricalReplaceSpecification
{
    public HistoricalReplaceSpecification(ObjectsFilter ownerFilter, ObjectsFilter targetFilter, LinkDirection direction)
    {
        OwnerFilter = ownerFilter;
        TargetFilter = targetFilter;
        Direction = direction;
    }

    public static HistoricalReplaceSpecification OneToOne(ObjectConsts ownerType, 
        ObjectConsts targetType, LinkDirection direction = LinkDirection.Down)
    {
        var ownerFilter = ObjectsFilter.ByTypes(ownerType);
        var targetFilter = ObjectsFilter.ByTypes(targetType);
        return new HistoricalReplaceSpecification(ownerFilter, targetFilter, direction);
    }

    public static HistoricalReplaceSpecification PointCounterReplace(ISpaceDictionary dic)
    {
        // Each meter definition is turned into its object type so that the set fits
        // ObjectsFilter.ByTypes.
        var types = dic.GetAllMetersDefinitionsForPoint()
            .Select(d => d.AsObjectConsts()).ToArray();
        return new HistoricalReplaceSpecification(ObjectsFilter.ByTypes(ObjectConsts.ТочкаУчетаРесурса),
            ObjectsFilter.ByTypes(types), LinkDirection.Down);
    }
    
    public ObjectsFilter OwnerFilter { get; }
    public ObjectsFilter TargetFilter { get; }
    public LinkDirection Direction { get; }
}
