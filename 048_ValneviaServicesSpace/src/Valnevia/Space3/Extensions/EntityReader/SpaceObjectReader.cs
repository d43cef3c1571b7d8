/*
 * Turns space objects into instances of mapped model types and fills their child properties from
 * linked objects. Both public Read overloads only choose which objects to query, then share one
 * path. Each object is projected into a new model instance, and links to child object types are
 * grouped by parent id. The children are read recursively with their own mapping, and the
 * resulting child models are assigned to the parent's child properties. Results are keyed by
 * object id inside the recursion and returned as that dictionary's values.
 */
using Valnevia.Services.Space.Extensions;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Space.Extensions.Shared.MappedModels.Mapping;
using Valnevia.Data.Space;
using Valnevia.Services.Space;

namespace Valnevia.Space3.Extensions.EntityReader
{
    public class SpaceObjectReader : ISpaceObjectReader
    {
        private readonly ISpace _space;

        public SpaceObjectReader(ISpace space)
        {
            _space = space;
        }

        public IEnumerable<T> Read<T>(int[] ids)
        {
            return Read<T>(space => space.GetObjectsByIds(ids));
        }
        
        public IEnumerable<T> Read<T>()
        {
            // Reading by type needs the mapping to name a space object type; without one there is
            // nothing to query, so the call throws.
            var map = SpaceModelMapping.GetMap<T>();
            if (map.ObjType == null)
            {
                throw new System.InvalidOperationException(map.ModelType.FullName + " type does not contain information about the space object type");
            }
            return Read<T>(space => space.GetObjectsByType(map.ObjType.Value));
        }

        private IEnumerable<T> Read<T>(System.Func<ISpace, IReadOnlyList<IObject>> spaceQuery)
        {
            var map = SpaceModelMapping.GetMap<T>();
            var objs = spaceQuery(_space);
            // Returned models follow the id-keyed dictionary, so an id repeated in the query
            // result yields only one model.
            return ReadInternal(objs, map).Select(i => i.Value).Cast<T>();
        }

        private Dictionary<int, object> ReadInternal(IReadOnlyList<IObject> objs, SpaceModelMapping.SpaceModelMappingInfo map)
        {
            var result = new Dictionary<int, object>();
            var mapped = new List<(object Mapped, IObject Original)>();

            foreach (var o in objs)
            {
                mapped.Add((Project(o, map), o));
            }

            var childrenProjections = new Dictionary<SpaceModelMapping.ChildrenMapInfo, Dictionary<int, object>>();
            var parentsToChidrenDic = new Dictionary<int, HashSet<int>>();
            if (map.Children != null && map.Children.Count > 0)
            {
                // Child mappings without an object type are skipped here, so they never receive a
                // projection and stay unset later.
                var children = map.Children.Where(c => c.ChildMapping.ObjType.HasValue);
                var types = children.Select(c => c.ChildMapping.ObjType.Value).Distinct().ToArray();
                // This query stays lazy and is re-evaluated for the grouping and for each child
                // mapping below. Links 1→5, 1→6 and 2→5 give the map {1: {5, 6}, 2: {5}}.
                var childrenLinks = objs.SelectMany(o => o.Links().Where(l => FilterLink(l, Relation.Any, types)));
                parentsToChidrenDic = childrenLinks.GroupBy(c => c.From.Id).ToDictionary(g => g.Key, g => new HashSet<int>(g.Select(i => i.To.Id)));

                foreach (var mapChild in children)
                {
                    // A child linked from several parents appears more than once here. The
                    // recursive call keys by id, so it is projected once and the same instance is
                    // shared by every parent.
                    var curTypeObjs = childrenLinks.Where(c => c.To.Is(mapChild.ChildMapping.ObjType.Value)).Select(c => c.To).ToArray();
                    var subMapping = ReadInternal(curTypeObjs, mapChild.ChildMapping);
                    childrenProjections[mapChild] = subMapping;
                }
            }

            foreach (var obj in mapped)
            {
                if (childrenProjections != null)
                {
                    SetProjectChildren(obj.Mapped, obj.Original, map, childrenProjections, parentsToChidrenDic);
                }
                result[obj.Original.Id] = obj.Mapped;
            }

            return result;
        }

        /// <summary>
        /// Relation.Any accepts every link type. The destination matches when its definition ID,
        /// cast to ObjectConsts, is one of the wanted types.
        /// </summary>
        bool FilterLink(ILink l, Relation relations, ObjectConsts[] types)
        {
            return (relations == Relation.Any || l.Definitition.Type == relations) &&
                   types.Contains((ObjectConsts)l.To.Definition.ID);
        }

        private void SetProjectChildren(object target, IObject o, SpaceModelMapping.SpaceModelMappingInfo map,
            Dictionary<SpaceModelMapping.ChildrenMapInfo, Dictionary<int, object>> groupedChildren,
            Dictionary<int, HashSet<int>> parentsToChildrenDic)
        {
            if (parentsToChildrenDic == null)
            {
                return;
            }

            if (map.Children?.Count > 0)
            {
                // A parent with no child links keeps its child properties at their constructor
                // defaults.
                parentsToChildrenDic.TryGetValue(o.Id, out var childrenIds);
                if (childrenIds == null || !childrenIds.Any())
                {
                    return;
                }
                foreach (var childMap in map.Children)
                {
                    groupedChildren.TryGetValue(childMap, out var children);
                    var value = children
                        ?.Where(d => childrenIds.Contains(d.Key))
                        .Select(o1 => o1.Value);

                    if (value == null)
                    {
                        continue;
                    }
                    // Array properties get a new array of the property's type with the exact
                    // length. Generic properties are created with the count as the constructor
                    // argument and filled through IList.Add. Any other property takes only the
                    // first matching child, or null.
                    if (childMap.Property.PropertyType.IsArray)
                    {
                        var arr = value.ToArray();
                        var arrNew = (object[])System.Activator.CreateInstance(childMap.Property.PropertyType, arr.Length);
                        for (int i1 = 0; i1 < arr.Length; i1++)
                        {
                            arrNew[i1] = arr[i1];
                        }
                        childMap.Property.SetValue(target, arrNew);
                    }
                    else if (childMap.Property.PropertyType.IsGenericType)
                    {
                        var arr = value.ToArray();
                        var arrNew = (System.Collections.IList)System.Activator.CreateInstance(childMap.Property.PropertyType, arr.Length);
                        for (int i1 = 0; i1 < arr.Length; i1++)
                        {
                            arrNew.Add(arr[i1]);
                        }
                        childMap.Property.SetValue(target, arrNew);
                    }
                    else
                    {
                        var val = value.FirstOrDefault();
                        childMap.Property.SetValue(target, val);
                    }
                }
            }
        }

        private object Project(IObject o, SpaceModelMapping.SpaceModelMappingInfo map)
        {
            // Model types need a public parameterless constructor.
            var result = System.Activator.CreateInstance(map.ModelType);

            if (map.IdProperty != null)
            {
                map.IdProperty.SetValue(result, o.Id);
            }
            if (map.IntIdProperty != null)
            {
                map.IntIdProperty.SetValue(result, o.Id);
            }

            if (map.NameProperty != null)
            {
                map.NameProperty.SetValue(result, o.Name);
            }

            if (map.Props?.Count > 0)
            {
                foreach (var propMap in map.Props)
                {
                    // When the object lacks a mapped property, the model property is set to null.
                    var val = o[propMap.PropertyType]?.Value;
                    propMap.Property.SetValue(result, val);
                }
            }

            return result;
        }
    }
}
