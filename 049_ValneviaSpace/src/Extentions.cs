/*
 * Extension methods and small filter types for querying and editing a space of objects joined by
 * relations. The filters (LinksFilter, ObjectsFilter, ObjectsFilterEx, PropertiesFilter) are
 * immutable holders built through static factories. Matching extension classes test a link, an
 * object definition or a property type against them. The object helpers call the asynchronous
 * reader held by each ISpaceObject and block on the result, so navigation such as Children, Parent
 * and GetDevice runs synchronously. The reader and writer extensions turn single-item calls into
 * the batch calls of the underlying interfaces: they wrap the argument in a one-element array and
 * take the first result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;

namespace Valnevia.Space
{
    public static class LinksFilterExtentions
    {
        /// <summary>
        /// Returns true when the relation passes and either the activation or the deactivation time
        /// lies in the inclusive interval from AliveIntervalBegin to AliveIntervalEnd. For a filter
        /// from 10 to 20, a link activated at 5 and deactivated at 15 passes on its deactivation
        /// time. A link activated at 5 and deactivated at 25 fails, because neither end falls
        /// inside. With AliveLinks, whose bounds are both DateTimeOffset.MaxValue, a link passes
        /// only if one of its times equals MaxValue.
        /// </summary>
        public static bool Check(this LinksFilter linksFilter, Relation relation,
            DateTimeOffset linkActivationTime, DateTimeOffset linkDeactivationTime)
        {
            // The relation test runs first. A null or empty Relations array, or Relation.Any in
            // the list, lets every relation through to the time test.
            if (!IsAnyLinkType(linksFilter) && !linksFilter.Relations.Contains(relation) && !linksFilter.Relations.Contains(Relation.Any))
                return false;

            if (linksFilter.AliveIntervalBegin <= linkActivationTime && linkActivationTime <= linksFilter.AliveIntervalEnd)
                return true;

            if (linksFilter.AliveIntervalBegin <= linkDeactivationTime && linkDeactivationTime <= linksFilter.AliveIntervalEnd)
                return true;

            return false;
        }


        /// <summary>
        /// A null or empty Relations array means no relation constraint; Check runs this test
        /// first, so it never calls Contains on a null array.
        /// </summary>
        public static bool IsAnyLinkType(this LinksFilter linksFilter)
        {
            return linksFilter.Relations is null || linksFilter.Relations.Length == 0;
        }

        /// <summary>
        /// Only the exact bounds MinValue and MaxValue count as unbounded; any narrower interval,
        /// including that of AliveLinks, gives false.
        /// </summary>
        public static bool IsAnyLinkTime(this LinksFilter linksFilter)
        {
            return linksFilter.AliveIntervalBegin == DateTimeOffset.MinValue
                && linksFilter.AliveIntervalEnd == DateTimeOffset.MaxValue;
        }
        /// <summary>
        /// True only for a filter with no relation list and the full time range, such as AllLinks.
        /// </summary>
        public static bool IsAnyLink(this LinksFilter linksFilter)
        {
            return IsAnyLinkType(linksFilter) && IsAnyLinkTime(linksFilter);
        }
    }

    /// <summary>
    /// Pairs a link filter and object constraints with a FilterMode; null arguments fall back to
    /// LinksFilter.AllLinks and ObjectsConstraints.Any, so neither property is null after
    /// construction.
    /// </summary>
    public class LinkedObjectsContraints
    {
        /// <summary>
        /// Shared instance in Include mode with both defaults.
        /// </summary>
        public static readonly LinkedObjectsContraints Any = new LinkedObjectsContraints(FilterMode.Include);

        public LinkedObjectsContraints(FilterMode filterMode,
            LinksFilter? linksFilter = null,
            ObjectsConstraints? objectsConstraints = null)
        {
            FilterMode = filterMode;
            LinksFilter = linksFilter ?? LinksFilter.AllLinks;
            ObjectsConstraints = objectsConstraints ?? ObjectsConstraints.Any;
        }

        public FilterMode FilterMode { get; }
        public LinksFilter LinksFilter { get; }
        public ObjectsConstraints ObjectsConstraints { get; }
    }

    public static class ObjectExtentions
    {
        /// <summary>
        /// Blocks the calling thread on GetOutAliveLinksAsync and returns the object's outgoing
        /// links under the AliveLinks filter as a finished list.
        /// </summary>
        public static IReadOnlyList<ISpaceLink> Links(this ISpaceObject @object)
        {
            if (@object is null)
                throw new ArgumentNullException(nameof(@object));

            return @object.SpaceReader.GetOutAliveLinksAsync(@object.Id).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Incoming counterpart of Links; it also blocks on the asynchronous read.
        /// </summary>
        public static IReadOnlyList<ISpaceLink> IncomingLinks(this ISpaceObject @object)
        {
            if (@object is null)
                throw new ArgumentNullException(nameof(@object));
            return @object.SpaceReader.GetInAliveLinksAsync(@object.Id).GetAwaiter().GetResult();
        }

        public static bool Is(this ISpaceLink link, Relation type)
        {
            if (link is null)
                throw new ArgumentNullException(nameof(link));

            // Relation.Any given as the argument matches any link relation.
            return type == Relation.Any || link.Relation == type;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts: the null check, the
        /// blocking read and any exception they throw happen on the first MoveNext, not at the
        /// call. Each new enumeration repeats the read. Children are found through alive links of
        /// the given relation, and only the child object of each result is yielded.
        /// </summary>
        public static IEnumerable<ISpaceObject> Children(this ISpaceObject @object,
            Relation relation = Relation.Contains)
        {
            if (@object is null)
                throw new ArgumentNullException(nameof(@object));

            var children = @object.SpaceReader.GetChildrenAsync(@object.Id, ObjectsFilter.All,
                LinksFilter.CreateAliveLinksFilter(relation)).GetAwaiter().GetResult();

            foreach (var c in children)
                yield return c.Child;
        }

        /// <summary>
        /// Reads children over alive links of any relation and yields those for which condition
        /// returns true; like the other overload it is lazy, and its null check waits for
        /// enumeration.
        /// </summary>
        public static IEnumerable<ISpaceObject> Children(this ISpaceObject @object, Predicate<ISpaceObject> condition)
        {
            if (@object is null)
                throw new ArgumentNullException(nameof(@object));

            var children = @object.SpaceReader.GetChildrenAsync(@object.Id, ObjectsFilter.All,
                LinksFilter.AliveLinks).GetAwaiter().GetResult();

            foreach (var c in children)
            {
                if (condition(c.Child))
                    yield return c.Child;
            }
        }

        /// <summary>
        /// Compares the object's own Type constant; a null object throws ArgumentNullException at
        /// once, since this method is not an iterator.
        /// </summary>
        public static bool Is(this ISpaceObject @object, ObjectConsts typeId)
        {
            if (@object == null)
                throw new ArgumentNullException(nameof(@object));

            return @object.Type == typeId;
        }

        /// <summary>
        /// True if Type equals any listed constant; an empty list gives false.
        /// </summary>
        public static bool Is(this ISpaceObject @object, params ObjectConsts[] typeIds)
        {
            if (@object == null)
                throw new ArgumentNullException(nameof(@object));

            return typeIds.Contains(@object.Type);
        }

        /// <summary>
        /// Unlike the ObjectConsts overloads, this compares Definition.Type, the category, and does
        /// no null check.
        /// </summary>
        public static bool Is(this ISpaceObject @object, ObjectType type)
        {
            return @object.Definition.Type == type;
        }

        /// <summary>
        /// Returns the first child over alive links that meets condition, or null. FirstOrDefault
        /// stops at the first match, but the full child list has already been read by then.
        /// </summary>
        public static ISpaceObject SubObject(this ISpaceObject @object, Predicate<ISpaceObject> condition)
        {
            return @object.Children(condition).FirstOrDefault();
        }

        /// <summary>
        /// Takes the first parent returned over alive links of the given relation, or null when
        /// there is none; with several parents, the reader's order decides which one is returned.
        /// </summary>
        public static ISpaceObject Parent(this ISpaceObject @object,
            Relation relation = Relation.Contains)
        {
            return @object.SpaceReader.GetParentsAsync(@object.Id, ObjectsFilter.All,
                LinksFilter.CreateAliveLinksFilter(relation)).GetAwaiter().GetResult().FirstOrDefault()?.Parent;
        }
				
        /// <summary>
        /// Resolves a node to its device. A device returns itself. An agent returns its first child
        /// whose definition is a device. A GenericCommunicationNode does the same but falls back to
        /// itself when it has no device child. Null and any other node give null.
        /// </summary>
        public static ISpaceObject? DeviceForAgent(this ISpaceObject node)
        {
            if (node == null)
                return null;
            if (node.Definition.IsDevice())
                return node;

            // Nodes that are neither agents nor communication nodes stop here, before any child is
            // read.
            if (!node.Definition.IsAgent() && node.Definition.Type != ObjectType.GenericCommunicationNode)
                return null;

            var device = node.Children(c => c.Definition.IsDevice()).FirstOrDefault();
            // Only a communication node falls back to itself; an agent with no device child yields
            // null.
            device ??= node.Definition.Type == ObjectType.GenericCommunicationNode ? node : null;

            return device;
        }

        /// <summary>
        /// Walks up Contains parents from the object. It returns the first device it meets, or
        /// hands the first agent or communication node to DeviceForAgent. The walk ends with null
        /// when a parent is missing or a node's type is ObjectType.Undefined. For example, a plain
        /// object contained in an agent resolves to that agent's first device child.
        /// </summary>
        public static ISpaceObject? GetDevice(this ISpaceObject Object)
        {
            ISpaceObject? node = Object;
            while (node is not null && node.Definition.Type != ObjectType.Undefined)
            {
                if (node.Definition.IsDevice()) return node;
                if (node.Definition.IsAgent() || node.Definition.Type == ObjectType.GenericCommunicationNode)
                    return node.DeviceForAgent();
                node = node.Parent();
            }
            return null;
        }
    }

    public static class ObjectsFilterExExtentions
    {
        /// <summary>
        /// An empty ObjectsIds list accepts any id; otherwise the object's Id must be listed. After
        /// that, the type, category and tag tests of the base filter must also pass.
        /// </summary>
        public static bool Check(this ObjectsFilterEx objectsFilter,
            ISpaceObject spaceObject)
        {
            if (objectsFilter.ObjectsIds.Length > 0 &&
                !objectsFilter.ObjectsIds.Contains(spaceObject.Id))
                return false;

            // Called as a static method; ObjectsFilterEx derives from ObjectsFilter, so the base
            // checks apply to it directly.
            if (!ObjectsFilterExtentions.Check(objectsFilter, spaceObject.Definition))
                return false;


            return true;
        }

        /// <summary>
        /// Same test as the ISpaceObject overload, for callers that hold only an id and a
        /// definition.
        /// </summary>
        public static bool Check(this ObjectsFilterEx objectsFilter, Guid objectId, 
            IObjectDefinition objectDefinition)
        {
            if (objectsFilter.ObjectsIds.Length > 0 &&
                !objectsFilter.ObjectsIds.Contains(objectId))
                return false;

            if (!ObjectsFilterExtentions.Check(objectsFilter, objectDefinition))
                return false;


            return true;
        }
    }

    public static class ObjectsFilterExtentions
    {
        /// <summary>
        /// Each non-empty list is a constraint and all must hold. For Types and Categories, the
        /// definition must match one listed value. For Tags, every listed tag must be on the
        /// definition: with filter tags t1 and t2, a definition tagged only t1 fails. Empty lists,
        /// which the ObjectsFilter constructor makes from null arguments, accept anything.
        /// </summary>
        public static bool Check(this ObjectsFilter objectsFilter,
            IObjectDefinition objectDefinition)
        {
            if (objectsFilter.Types.Length > 0 &&
                !objectsFilter.Types.Contains(objectDefinition.AsObjectConsts()))
                return false;

            if (objectsFilter.Categories.Length > 0 &&
                !objectsFilter.Categories.Contains(objectDefinition.Type))
                return false;

            if (objectsFilter.Tags.Length > 0)
            {
                foreach (var tag in objectsFilter.Tags)
                    if (!objectDefinition.Tags.Any(t => t.ID == tag))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Turns the filter into concrete type constants: tags and categories are resolved through
        /// the dictionary and intersected with Types.
        /// </summary>
        public static ObjectConsts[] ToTypes(this ObjectsFilter objectsFilter, ISpaceDictionary spaceDictionary)
        {
            // Returns Types unchanged only when both Tags and Categories are null.
            if (objectsFilter.Types != null && objectsFilter.Tags == null && objectsFilter.Categories == null)
                return objectsFilter.Types;

            HashSet<ObjectConsts>? tags = null;
            // Tags are looked up through spaceDictionary.ObjectsWithTags and reduced to a set of
            // type constants, which drops duplicates.
            if (objectsFilter.Tags?.Length > 0)
            {
                tags = new HashSet<ObjectConsts>(
                    spaceDictionary.ObjectsWithTags(objectsFilter.Tags).Select(od => od.AsObjectConsts())
                    );
            }

            HashSet<ObjectConsts>? categories = null;
            // Each category is expanded through SupportedObjects and the results are merged into
            // one set, so a type reachable from several categories appears once.
            if (objectsFilter.Categories?.Length > 0)
            {
                categories = new HashSet<ObjectConsts>(
                    objectsFilter.Categories.SelectMany(c => spaceDictionary.SupportedObjects(c)).Select(od => od.AsObjectConsts())
                    );
            }

            // A side that is not set counts as no constraint, and the other side is kept. A set side
            // that resolves to no type keeps the intersection empty. For example, Types {A,B} with
            // tags resolving to {B,C} and no categories gives {B}. When nothing is set at all, the
            // result is an empty array, meaning any type; for a filter that is not IsAllObjects an
            // empty result means no type.
            return IntersectTypes(IntersectTypes(objectsFilter.Types?.Length > 0 ? objectsFilter.Types : null, tags), categories)?.ToArray()
                ?? Array.Empty<ObjectConsts>();
        }

        /// <summary>
        /// A null side means unconstrained, so the other side is returned as is. Only when both
        /// sides are given is the lazy LINQ Intersect applied, which also drops duplicates. Both
        /// null gives null, which ToTypes turns into an empty array.
        /// </summary>
        private static IEnumerable<ObjectConsts>? IntersectTypes(IEnumerable<ObjectConsts>? left,
            IEnumerable<ObjectConsts>? right)
        {
            if (left == null)
                return right;

            if (right == null)
                return left;

            return left.Intersect(right);
        }
    }

    /// <summary>
    /// Property type selection in which an empty Types array means every type.
    /// </summary>
    public class PropertiesFilter
    {
        /// <summary>
        /// Empty array shared by All.
        /// </summary>
        private readonly static PropertyType[] NoTypes = new PropertyType[0];

        public static readonly PropertiesFilter All = new PropertiesFilter(NoTypes);

        /// <summary>
        /// With no arguments this gives an empty array, which behaves as All though it is a
        /// separate instance.
        /// </summary>
        public static PropertiesFilter Specific(params PropertyType[] types)
        {
            return new PropertiesFilter(types);
        }

        private PropertiesFilter(PropertyType[] types)
        {
            Types = types;
        }

        public PropertyType[] Types { get; }
        public bool IsAll => Types.Length == 0;
    }

    public static class PropertiesFilterExtentions
    {
        /// <summary>
        /// Largest numeric value in the PropertyType enum, computed when the class is first used.
        /// Static field initializers run before the static constructor body, so the constructor can
        /// read it.
        /// </summary>
        public readonly static PropertyType MaxPropertyType = (PropertyType)Enum.GetValues(typeof(PropertyType)).Cast<int>().Max();

        private readonly static PropertyType[] _allPropertyTypes;

        static PropertiesFilterExtentions()
        {
            // Bounds the size of the array built below; exceeding it throws from the static
            // constructor, and the type then fails to initialize.
            if ((int)MaxPropertyType > 5000)
                throw new InvalidOperationException("Такого большого типа свойства не может быть!");

            // Holds every value from 1 to MaxPropertyType inclusive, including numbers with no
            // named member; with a maximum of 7 it is 1 through 7. Zero and negative values are
            // left out.
            _allPropertyTypes = Enumerable.Range(1, (int)MaxPropertyType).Cast<PropertyType>().ToArray();
        }

        /// <summary>
        /// Accepts any type when Types is null or empty; otherwise only the listed types pass.
        /// </summary>
        public static bool Check(this PropertiesFilter propertiesFilter, PropertyType propertyType)
        {
            if (propertiesFilter.Types is null || propertiesFilter.Types.Length == 0)
                return true;

            return propertiesFilter.Types.Contains(propertyType);
        }

        /// <summary>
        /// For All it returns the shared cached array, so callers must not modify the result;
        /// otherwise it returns the filter's own Types array.
        /// </summary>
        public static PropertyType[] EnumerateTypes(this PropertiesFilter filter)
        {
            if (filter.IsAll)
                return _allPropertyTypes;

            return filter.Types;
        }
    }

    public static class SpaceLinksReaderExtentions
    {
        /// <summary>
        /// Wraps the single id in an array for the batch GetLinksAsync, with flags true, false and
        /// the AliveLinks filter; GetInAliveLinksAsync passes false, true instead.
        /// </summary>
        public static Task<IReadOnlyList<ISpaceLink>> GetOutAliveLinksAsync(this ISpaceLinksReader reader,
            Guid objectId, System.Threading.CancellationToken cancellation = default)
        {
            return reader.GetLinksAsync(new Guid[] { objectId }, true, false, LinksFilter.AliveLinks, cancellation);
        }

        public static Task<IReadOnlyList<ISpaceLink>> GetInAliveLinksAsync(this ISpaceLinksReader reader,
            Guid objectId, System.Threading.CancellationToken cancellation = default)
        {
            return reader.GetLinksAsync(new Guid[] { objectId }, false, true, LinksFilter.AliveLinks, cancellation);
        }

        /// <summary>
        /// Same query as the Guid overload, taking the id from the object.
        /// </summary>
        public static Task<IReadOnlyList<ISpaceLink>> GetOutAliveLinksAsync(this ISpaceLinksReader reader,
            ISpaceObject @object, System.Threading.CancellationToken cancellation = default)
        {
            return reader.GetLinksAsync(new Guid[] { @object.Id }, true, false, LinksFilter.AliveLinks, cancellation);
        }

        /// <summary>
        /// Looks up one link by id through the batch call and returns null when nothing comes back.
        /// </summary>
        public static async Task<ISpaceLink?> GetLinkByIdAsync(this ISpaceLinksReader reader, int linkId,
            System.Threading.CancellationToken cancellation = default)
        {
            return (await reader.GetLinksByIdsAsync(new int[] { linkId }, false, cancellation)).FirstOrDefault();
        }
    }

    public static class SpaceLinkWriterExtentions
    {
        /// <summary>
        /// Deletes through the batch call and passes its integer result back unchanged.
        /// </summary>
        public static Task<int> DeleteLinkAsync(this ISpaceLinksWriter writer, ISpaceLink link,
            System.Threading.CancellationToken cancellation = default)
        {
            return writer.DeleteLinksAsync(new ISpaceLink[] { link }, cancellation);
        }
    }

    public static class SpaceObjectsReaderExtentions
    {
        /// <summary>
        /// One-id form of the batch child read; the filters are passed through as given.
        /// </summary>
        public static Task<IReadOnlyList<ISpaceChild>> GetChildrenAsync(this ISpaceObjectsReader reader,
            Guid objectId, ObjectsFilter objectsFilter, LinksFilter linksFilter, System.Threading.CancellationToken cancellation = default)
        {
            return reader.GetChildrenAsync(new Guid[] { objectId }, objectsFilter, linksFilter, cancellation);
        }

        public static Task<IReadOnlyList<ISpaceParent>> GetParentsAsync(this ISpaceObjectsReader reader,
            Guid objectId, ObjectsFilter objectsFilter, LinksFilter linksFilter, System.Threading.CancellationToken cancellation = default)
        {
            return reader.GetParentsAsync(new Guid[] { objectId }, objectsFilter, linksFilter, cancellation);
        }

        /// <summary>
        /// Returns the first object the batch read yields for the id, or null when there is none.
        /// </summary>
        public static async Task<ISpaceObject?> GetObjectByIdAsync(this ISpaceObjectsReader reader,
            Guid objectId, System.Threading.CancellationToken cancellation = default)
        {
            return (await reader.GetObjectsByIdsAsync(new Guid[] { objectId }, cancellation)).FirstOrDefault();
        }

        [Obsolete("Use GUIDs")]
        public static async Task<ISpaceObject?> GetObjectByIdAsync(this ISpaceObjectsReader reader,
            int objectId, System.Threading.CancellationToken cancellation = default)
        {
            return (await reader.GetObjectsByIdsAsync(new int[] { objectId }, cancellation)).FirstOrDefault();
        }

        /// <summary>
        /// Reads all roots and returns the first whose Type equals rootType, or null.
        /// </summary>
        public static async Task<ISpaceObject?> GetRootAsync(this ISpaceObjectsReader reader,
            ObjectConsts rootType, System.Threading.CancellationToken cancellation = default)
        {
            return (await reader.GetRootsAsync()).FirstOrDefault(r => r.Is(rootType));
        }
    }

    public static class SpaceObjectWriterExtentions
    {
        /// <summary>
        /// Wraps one argument into the batch call and returns element 0, the result for that single
        /// argument.
        /// </summary>
        public static async Task<ISpaceObject> AddRootAsync(this ISpaceObjectsWriter writer,
            ObjectConsts what, System.Threading.CancellationToken cancellation = default,
            string? name = null, AddPropertyArg[]? properties = null)
        {
            return (await writer.AddRootsAsync(new AddRootArg[] { new AddRootArg(what, name, properties) }, cancellation))[0];
        }

        public static async Task<ISpaceChild> AddObjectAsync(this ISpaceObjectsWriter writer, ISpaceObject where,
            ObjectConsts what, System.Threading.CancellationToken cancellation = default,
            string? name = null, AddPropertyArg[]? properties = null)
        {
            return (await writer.AddObjectsAsync(new AddObjectArg[] { AddObjectArg.Simple(where, what, name, properties) }, cancellation))[0];
        }
        /// <summary>
        /// Same as the overload above, but it passes the given id to AddObjectArg.Simple.
        /// </summary>
        public static async Task<ISpaceChild> AddObjectAsync(this ISpaceObjectsWriter writer, ISpaceObject where, ObjectConsts what,
            Guid id, System.Threading.CancellationToken cancellation = default,
            string? name = null, AddPropertyArg[]? properties = null)
        {
            return (await writer.AddObjectsAsync(new AddObjectArg[] { AddObjectArg.Simple(where, what, id, name, properties) }, cancellation))[0];
        }

        /// <summary>
        /// Renaming goes through UpdateObjectsAsync with a single UpdateObjectArg.
        /// </summary>
        public static Task RenameObjectAsync(this ISpaceObjectsWriter writer, ISpaceObject @object,
            string newName, System.Threading.CancellationToken cancellation = default)
        {
            return writer.UpdateObjectsAsync(new UpdateObjectArg[] { UpdateObjectArg.Rename(@object, newName) }, cancellation);
        }

        public static Task ResetObjectNameAsync(this ISpaceObjectsWriter writer, ISpaceObject @object,
            System.Threading.CancellationToken cancellation = default)
        {
            return writer.UpdateObjectsAsync(new UpdateObjectArg[] { UpdateObjectArg.ResetNameToDefault(@object) }, cancellation);
        }

        public static Task<int> DeleteObjectAsync(this ISpaceObjectsWriter writer, ISpaceObject @object,
            System.Threading.CancellationToken cancellation = default)
        {
            return writer.DeleteObjectsAsync(new ISpaceObject[] { @object }, cancellation);
        }

    }

    /// <summary>
    /// Lookup over path results: one map from a target id to the ordered ids of its path, and one
    /// from an id to the loaded object.
    /// </summary>
    public class GetObjectPathesResult
    {
        public GetObjectPathesResult(IReadOnlyDictionary<Guid, Guid[]> pathes, IReadOnlyDictionary<Guid, ISpaceObject> objects)
        {
            _pathes = pathes;
            _objects = objects;
        }

        /// <summary>
        /// Returns the stored id array for toId, or null when the path map is null or has no entry.
        /// </summary>
        public Guid[]? GetPathGuids(Guid toId)
        {
            if (_pathes is null) return null;

            return _pathes.TryGetValue(toId, out var path) ? path : null;
        }

        /// <summary>
        /// Maps each id on the path to its object, putting null where an id has no loaded object,
        /// so the sequence keeps the path's length. The mapping is lazy and runs when the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<ISpaceObject?>? GetPath(Guid toId)
        {
            if (_pathes is null)
                return null;

            var path = _pathes.TryGetValue(toId, out var ids) ? ids : null;
            return path?.Select(p1 => _objects.TryGetValue(p1, out var object2) ? object2 : null);
        }

        private IReadOnlyDictionary<Guid, Guid[]> _pathes;
        private readonly IReadOnlyDictionary<Guid, ISpaceObject> _objects;
    }

    /// <summary>
    /// Indexes properties by owner id and property type; when two inputs share both, the later one
    /// overwrites the earlier.
    /// </summary>
    public class PropertiesCollection
    {
        public PropertiesCollection(IReadOnlyList<ISpaceProperty> properties)
        {
            _properties = new Dictionary<KeyValuePair<Guid, PropertyType>, ISpaceProperty>();
            for (int i = 0; i < properties.Count; i++)
            {
                var p = properties[i];
                _properties[new KeyValuePair<Guid, PropertyType>(p.OwnerId, p.Type)] = p;
            }
        }

        /// <summary>
        /// Returns the value converted through GetTypedValue when the pair exists, otherwise
        /// defaultValue.
        /// </summary>
        public T GetValue<T>(Guid objectId, PropertyType propertyType, T defaultValue)
        {
            if (_properties.TryGetValue(new KeyValuePair<Guid, PropertyType>(objectId, propertyType), out var p))
                return p.Value.GetTypedValue(defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Raw stored value, or null when the pair is absent; a stored null cannot be told apart
        /// from absence here, whereas Get can tell them apart.
        /// </summary>
        public object? GetValue(Guid objectId, PropertyType propertyType)
        {
            if (_properties.TryGetValue(new KeyValuePair<Guid, PropertyType>(objectId, propertyType), out var p))
                return p.Value;
            return null;
        }

        public ISpaceProperty? Get(Guid objectId, PropertyType propertyType)
        {
            if (_properties.TryGetValue(new KeyValuePair<Guid, PropertyType>(objectId, propertyType), out var p))
                return p;
            return null;
        }

        private readonly Dictionary<KeyValuePair<Guid, PropertyType>, ISpaceProperty> _properties;
    }

    /// <summary>
    /// Immutable link filter: a relation list and an inclusive time interval, read by
    /// LinksFilterExtentions.Check.
    /// </summary>
    public sealed class LinksFilter
    {
        /// <summary>
        /// A single Contains argument returns the shared AliveContainsLinks instance rather than a
        /// new one. Other lists get a filter with both bounds at MaxValue. With no arguments, the
        /// empty array means any relation.
        /// </summary>
        public static LinksFilter CreateAliveLinksFilter(params Relation[] relations)
        {
            if (relations.Length == 1 && relations[0] == Relation.Contains)
                return AliveContainsLinks;

            return new LinksFilter(DateTimeOffset.MaxValue, DateTimeOffset.MaxValue, relations);
        }

        /// <summary>
        /// Full time range; with no arguments any relation passes, so IsAnyLink is true for the
        /// result, as for AllLinks.
        /// </summary>
        public static LinksFilter CreateAllLinksFilter(params Relation[] relations)
        {
            return new LinksFilter(DateTimeOffset.MinValue, DateTimeOffset.MaxValue, relations);
        }

        /// <summary>
        /// Internal, so outside the assembly filters come only from the factories and the static
        /// instances.
        /// </summary>
        internal LinksFilter(DateTimeOffset aliveIntervalBegin, DateTimeOffset aliveIntervalEnd, Relation[] relations)
        {
            AliveIntervalBegin = aliveIntervalBegin;
            AliveIntervalEnd = aliveIntervalEnd;
            Relations = relations;
        }

        public DateTimeOffset AliveIntervalBegin { get; }
        public DateTimeOffset AliveIntervalEnd { get; }
        public Relation[] Relations { get; }


        /// <summary>
        /// Both bounds are at MinValue, so Check passes only links with a time equal to MinValue;
        /// its empty Relations array puts no limit on relations.
        /// </summary>
        public static readonly LinksFilter NoLinks = new LinksFilter(DateTimeOffset.MinValue, DateTimeOffset.MinValue, Array.Empty<Relation>());
        public static readonly LinksFilter AliveContainsLinks = new LinksFilter(DateTimeOffset.MaxValue, DateTimeOffset.MaxValue, new Relation[1]);
        /// <summary>
        /// Null Relations means any relation; the time bounds are the same as in
        /// AliveContainsLinks.
        /// </summary>
        public static readonly LinksFilter AliveLinks= new LinksFilter(DateTimeOffset.MaxValue, DateTimeOffset.MaxValue, null);
        /// <summary>
        /// IsAnyLink is true for this instance.
        /// </summary>
        public static readonly LinksFilter AllLinks = new LinksFilter(DateTimeOffset.MinValue, DateTimeOffset.MaxValue, null);
    }

    public class ObjectsFilter
    {
        public readonly static ObjectsFilter All = new ObjectsFilter();

        public static ObjectsFilter ByTypes(params ObjectConsts[] types)
        {
            return new ObjectsFilter(types:types);
        }

        public static ObjectsFilter ByTags(params TagID[] tags)
        {
            return new ObjectsFilter(tags:tags);
        }

        public static ObjectsFilter ByCategories(params ObjectType[] categories)
        {
            return new ObjectsFilter(categories: categories);
        }

        public static ObjectsFilter ByTagsAndCategories(TagID[] tags, params ObjectType[] categories)
        {
            return new ObjectsFilter(tags: tags, categories: categories);
        }

        /// <summary>
        /// Null arguments become empty arrays, so the checks can read Length without null tests.
        /// </summary>
        internal ObjectsFilter(ObjectConsts[]? types = null, TagID[]? tags = null, ObjectType[]? categories = null)
        {
            Types = types ?? Array.Empty<ObjectConsts>();
            Tags = tags ?? Array.Empty<TagID>();
            Categories = categories ?? Array.Empty<ObjectType>();
        }

        public ObjectConsts[] Types { get; }
        public TagID[] Tags { get; }
        public ObjectType[] Categories { get; }

        /// <summary>
        /// True when no list has any entry.
        /// </summary>
        public bool IsAllObjects => Types.Length + Tags.Length + Categories.Length == 0;
    }

    public class ObjectsFilterEx : ObjectsFilter
    {
        /// <summary>
        /// Shared empty id list for filters built without ids.
        /// </summary>
        private readonly static Guid[] NoIds = new Guid[0];
        public readonly static ObjectsFilterEx All = new ObjectsFilterEx();

        public static ObjectsFilterEx ByObjectsIds(params Guid[] objectsIds)
        {
            return new ObjectsFilterEx(objectsIds: objectsIds);
        }

        /// <summary>
        /// These factories hide the base ones with new, so calls through ObjectsFilterEx return the
        /// derived type with an empty id list.
        /// </summary>
        public static new ObjectsFilterEx ByTypes(params ObjectConsts[] types)
        {
            return new ObjectsFilterEx(types: types);
        }

        public static new ObjectsFilterEx ByTags(params TagID[] tags)
        {
            return new ObjectsFilterEx(tags: tags);
        }

        public static new ObjectsFilterEx ByCategories(params ObjectType[] categories)
        {
            return new ObjectsFilterEx(categories: categories);
        }

        public static new ObjectsFilterEx ByTagsAndCategories(TagID[] tags, params ObjectType[] categories)
        {
            return new ObjectsFilterEx(tags: tags, categories: categories);
        }

        private ObjectsFilterEx(Guid[]? objectsIds = null, ObjectConsts[]? types = null, 
            TagID[]? tags = null, ObjectType[]? categories = null) 
            : base(types, tags, categories)
        {
            ObjectsIds = objectsIds ?? NoIds;
        }

        public Guid[] ObjectsIds { get; }
        /// <summary>
        /// Hides rather than overrides the base property: code holding the filter as ObjectsFilter
        /// reads the base IsAllObjects, which ignores ObjectsIds.
        /// </summary>
        public new bool IsAllObjects => ObjectsIds.Length == 0 && base.IsAllObjects;
    }
}
