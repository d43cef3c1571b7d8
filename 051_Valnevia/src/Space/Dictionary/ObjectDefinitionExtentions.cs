/*
 * Extension queries over object definitions in the space dictionary. They find relations by tag,
 * target, predicate or relation type, walk inheritance and containment trees, and read a
 * property's default value as a typed result. Relation lookups use Relations, except
 * IsInheritedFrom, which walks OriginalRelations. Property lookups check Properties before
 * PropertiesStatic, and GetDefaultUnits falls back to the dictionary's unit with ID 0 when the
 * Value property or its unit is missing.
 */
using Valnevia.Data.Space;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Space.Dictionary
{
    public static partial class ObjectDefinitionExtentions
    {
        /// <summary>
        /// Returns the first relation, in Relations order, whose target carries the tag, or null.
        /// </summary>
        public static IObjectRelation? FirstRelationByTag(this IObjectDefinition definition, Data.TagID tagid)
            => definition.Relations.FirstOrDefault(rel => rel.Object.CheckTag(tagid));

        /// <summary>
        /// Compares targets by reference, unlike GetRelation, which compares IDs.
        /// </summary>
        public static IObjectRelation? FirstRelationByObjectDefinition(this IObjectDefinition definition, IObjectDefinition expected)
            => definition.Relations.FirstOrDefault(rel => rel.Object == expected);

        public static IObjectRelation? FirstRelation(this IObjectDefinition definition, System.Predicate<IObjectDefinition> condition)
            => definition.Relations.FirstOrDefault(rel => condition(rel.Object));

        /// <summary>
        /// True when some LinkObject relation targets any listed type, compared by ID. linkableType
        /// then holds the first such target and is null otherwise, and an empty types array always
        /// gives false.
        /// </summary>
        public static bool IsLinkableWithAnyOf(this IObjectDefinition definition, out IObjectDefinition? linkableType, params ObjectConsts[] types)
        {
            var rel = definition.Relations.FirstOrDefault(r => r.Type == Relation.LinkObject && types.Any(t => (int)t == r.Object.ID));
            if (rel == null)
            {
                linkableType = null;
            }
            else
            {
                linkableType = rel.Object;
            }

            return rel != null;
        }

        /// <summary>
        /// Recursive depth-first check over Inherite relations, where a definition counts as
        /// inherited from itself. Direct parents are tested before any recursion, and the
        /// inheritance relations must be acyclic because no visited set is kept.
        /// </summary>
        public static bool IsInheritedFrom(this IObjectDefinition objectDefinition, ObjectConsts baseDefinition)
        {
            if (objectDefinition.ID == (int)baseDefinition)
            {
                return true;
            }

            // This is a deferred query, enumerated once by Any and again by the loop.
            var relations = objectDefinition.OriginalRelations.Where(r => r.Type == Relation.Inherite);
            if (relations.Any(r => r.Object.ID == (int)baseDefinition))
            {
                return true;
            }

            foreach (var rel in relations)
            {
                if (IsInheritedFrom(rel.Object, baseDefinition))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool CheckTag(this IObjectDefinition objectDefinition, Data.TagID tagid) 
            => objectDefinition.Tags.Any(tag => tag.ID == tagid);

        /// <summary>
        /// Matches the target by ID, so a different instance with the same ID still counts.
        /// </summary>
        public static IObjectRelation? GetRelation(this IObjectDefinition from, IObjectDefinition to)
            => from.Relations.FirstOrDefault(r => r.Object.ID == to.ID);

        /// <summary>
        /// Definition contains property with type in PropertyDefinitions.
        /// </summary>
        public static bool HasProperty(this IObjectDefinition definition, PropertyType type)
            => definition.Properties.Any(p => p.Type == type);

        /// <summary>
        /// Returns the target of the first Contains relation whose object satisfies Is(type), or
        /// null.
        /// </summary>
        public static IObjectDefinition? Child(this IObjectDefinition definition, ObjectConsts type)
            => definition.Relations.FirstOrDefault(r => r.Type == Relation.Contains && r.Object.Is(type))?.Object;

        public static bool EqualSubType(this IObjectDefinition def, ObjectSubtype subtype)
            => def.SubType.ID == subtype;

        /// <summary>
        /// Same as Child, but skips Contains relations whose MaxNumber is zero or less.
        /// </summary>
        public static IObjectDefinition? ContainsChild(this IObjectDefinition definition, ObjectConsts type)
        {
            return definition.Relations.FirstOrDefault(r => r.Type == Relation.Contains && r.MaxNumber > 0 && r.Object.Is(type))?.Object;
        }

        /// <summary>
        /// Lazily yields contained definitions that pass CheckTags, each parent before its
        /// descendants; with recursive false only direct children are searched. A definition
        /// reachable along several paths is yielded once per path.
        /// </summary>
        public static IEnumerable<IObjectDefinition> FindChildren(this IObjectDefinition objectDefinition, IEnumerable<Data.TagID> tags, bool recursive = true)
        {
            foreach (var relation in objectDefinition.Relations.Where(r => r.Type == Relation.Contains))
            {
                if (CheckTags(relation.Object, tags))
                    yield return relation.Object;

                if (recursive)
                    foreach (var res in relation.Object.FindChildren(tags, recursive))
                        yield return res;
            }
        }

        /// <summary>
        /// Reads a property's default value as T, looking in Properties first and then
        /// PropertiesStatic through GetProperty. A missing property or a null default returns
        /// defaultValue.
        /// </summary>
        public static T? Get<T>(this IObjectDefinition @object, PropertyType propertyType, T? defaultValue = default)
        {
            var property = @object.GetProperty(propertyType);
            if (property == null)
                return defaultValue;

            if (property.DefaultValue == null)
                return defaultValue;

            var type = typeof(T);

            // Enums are converted through their integer value, so a default stored as 3 or "3"
            // yields the member with value 3 whatever the underlying type.
            if (type.IsEnum)
            {
                return (T?)Enum.ToObject(type, Convert.ToInt64(property.DefaultValue));
            }
            else
                return (T?)Convert.ChangeType(property.DefaultValue, typeof(T));
        }

        /// <summary>
        /// When both lists hold the type, Properties wins over PropertiesStatic.
        /// </summary>
        public static IPropertyDefinition? GetProperty(this IObjectDefinition objectDefinition, PropertyType propertyType)
            => objectDefinition.Properties.FirstOrDefault(p => p.Type == propertyType)
            ?? objectDefinition.PropertiesStatic.FirstOrDefault(p => p.Type == propertyType);

        /// <summary>
        /// Returns the unit of the definition's Value property, or the dictionary's unit with ID 0
        /// when there is no Value property or it has no unit.
        /// </summary>
        public static Data.IMeasureUnit GetDefaultUnits(this IObjectDefinition measure, ISpaceDictionary dictionary)
        {
            var prop = GetProperty(measure, Data.Space.PropertyType.Value);
            if (prop is null)
                return dictionary.GetUnitsById(0);

            return prop.Unit ?? dictionary.GetUnitsById(0);
        }
    }
}
