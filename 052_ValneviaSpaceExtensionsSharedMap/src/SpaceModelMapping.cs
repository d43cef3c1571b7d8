/*
 * Builds, by reflection, a description of how a model type maps onto space objects. GetMap reads
 * the class's SpaceObjectTypeAttribute value. It then sorts each public property into a well-known
 * slot (Id, IntId, Name, type), into a list of attributed value properties, or into a list of
 * child properties. Child element types that carry their own object type attribute are mapped
 * recursively, so the result is a tree of mapping infos. Nothing is cached, so every call reflects
 * again.
 */
using Valnevia.Space.Extensions.Shared.MappedModels.Mapping.Attributes;
using Valnevia.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Valnevia.Space.Extensions.Shared.MappedModels.Mapping
{
    public static class SpaceModelMapping
    {
        public class SpaceModelMappingInfo
        {
            public SpaceModelMappingInfo(Type modelType)
            {
                ModelType = modelType;
                Props = new List<PropertyMapInfo>();
                Children = new List<ChildrenMapInfo>();
            }

            public Type ModelType { get; set; }

            /// <summary>
            /// These stay null when GetMap finds no matching property; Id may be int or Guid.
            /// </summary>
            public PropertyInfo? IdProperty { get; set; }
            public PropertyInfo? IntIdProperty { get; set; }
            public PropertyInfo? NameProperty { get; set; }
            public PropertyInfo? TypeProperty { get; set; }

            public List<PropertyMapInfo> Props { get; set; }
            public List<ChildrenMapInfo> Children { get; set; }
            public Data.Space.ObjectConsts? ObjType { get; set; }
        }

        public static SpaceModelMappingInfo GetMap<T>()
        {
            return GetMap(typeof(T));
        }

        public static SpaceModelMappingInfo GetMap(Type t)
        {
            var props = t.GetProperties();

            var map = new SpaceModelMappingInfo(t);

            map.ObjType = t.GetAttributeValue<SpaceObjectTypeAttribute, Data.Space.ObjectConsts?>(a => a.ObjectType);

            foreach (var p in props)
            {
                // The checks run in order and each match skips the rest via continue, so a
                // property taken for a slot never reaches the attribute checks. A later property
                // of the same kind overwrites the slot.
                if (p.Name == "Id" && (p.PropertyType == typeof(int) || p.PropertyType == typeof(Guid)))
                {
                    map.IdProperty = p;
                    continue;
                }
                else if (p.Name == "IntId" && p.PropertyType == typeof(int))
                {
                    map.IntIdProperty = p;
                    continue;
                }
                else if (p.Name == "Name" && p.PropertyType == typeof(string))
                {
                    map.NameProperty = p;
                    continue;
                }
                else if (p.PropertyType == typeof(Data.Space.ObjectConsts))
                {
                    map.TypeProperty = p;
                    continue;
                }

                // A property with both SpacePropertyAttribute and SpaceChildrenAttribute ends up
                // only in Props, because this branch is tried first.
                var attr = p.GetAttributeValue<SpacePropertyAttribute, Data.Space.PropertyType?>(a => a.PropertyType);
                if (attr != null)
                {
                    var pmp = new PropertyMapInfo();
                    pmp.PropertyType = attr.Value;
                    pmp.Property = p;
                    map.Props.Add(pmp);
                }
                else
                {
                    // The selector turns the presence of SpaceChildrenAttribute into true.
                    var childAttr = p.GetAttributeValue<SpaceChildrenAttribute, bool>(a => true);
                    if (childAttr)
                    {
                        // Arrays use their element type and generic types use their first type
                        // argument, so List<Foo> gives Foo and Dictionary<K,V> gives K. Anything
                        // else is treated as a single child of its own type.
                        Type? childType = null;
                        if (p.PropertyType.IsArray)
                        {
                            childType = p.PropertyType.GetElementType();
                        }
                        else if (p.PropertyType.IsGenericType)
                        {
                            childType = p.PropertyType.GetGenericArguments()[0];
                        }
                        else
                        {
                            childType = p.PropertyType;
                        }

                        var cota = childType.GetAttributeValue<SpaceObjectTypeAttribute, Data.Space.ObjectConsts?>(a => a.ObjectType);
                        // A child whose element type lacks SpaceObjectTypeAttribute is dropped
                        // without an entry.
                        if (cota != null)
                        {
                            map.Children.Add(new ChildrenMapInfo() { Property = p, ChildMapping = GetMap(childType) });
                        }
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// Pairs a property with the PropertyType read from its SpacePropertyAttribute.
        /// </summary>
        public class PropertyMapInfo
        {
            public PropertyInfo Property { get; set; }

            public Data.Space.PropertyType PropertyType { get; set; }
        }

        /// <summary>
        /// Links a child-holding property to the recursive mapping of its element type.
        /// </summary>
        public class ChildrenMapInfo
        {
            public SpaceModelMappingInfo ChildMapping { get; set; }
            public PropertyInfo Property { get; set; }
        }
    }
}
