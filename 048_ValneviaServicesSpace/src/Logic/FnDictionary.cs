/*
 * Checks and applies placement rules taken from the relations of object definitions. Relations of
 * one numeric type mark the parents a definition requires. IsAllowedSelectObject asks
 * FindRequiredParent whether the prospective parent's ancestors, or its agent's device, meet one
 * of them. AddAllowSelectObjectToParent uses that test to keep, replace or create the single
 * allowed child of a node through the address space. The remaining members forward from an object
 * to relation and link-definition lookups on its definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic
{
    public static class FnDictionary
    {
        /// <summary>
        /// Relation type value, compared as an int, that marks a required-parent relation.
        /// </summary>
        private const int RelationAddedRequiredParentToList = 20005;

        /// <summary>
        /// A definition with no required-parent relations is always allowed; otherwise
        /// FindRequiredParent must find a match for at least one of them.
        /// </summary>
        public static bool IsAllowedSelectObject<O>(O parent, IObjectDefinition definition) where O : class, IObject
        {
            var requiredParent = (from rel in definition.Relations
                                  where (int)rel.Type == RelationAddedRequiredParentToList
                                  select rel).ToList();
            return requiredParent.Count == 0 || (FindRequiredParent(parent, requiredParent) != default);
        }

        /// <summary>
        /// Tries the relations in order and returns the first matching ancestor, found with
        /// GetParentOfTypeRecursive. For a device relation with no such ancestor, the parent's
        /// agent is asked for its device. A missing agent or device ends the whole search with
        /// default instead of moving on to the next relation.
        /// </summary>
        public static O FindRequiredParent<O>(O parent, IEnumerable<IObjectRelation> requiredParents) where O : class, IObject
        {

            foreach (var requiredRel in requiredParents)
            {
                var right = parent.GetParentOfTypeRecursive(requiredRel.Object.Type);
                if (right == default && requiredRel.Object.IsDevice())
                {
                    var agent = parent.GetAgent();
                    if (agent == default) return default;
                    right = agent.DeviceForAgent();
                    if (right == default) return default;
                }
                // The object counts only when its definition equals the relation's definition, so
                // the same type with another definition is skipped.
                if (right != default && right.Definition == requiredRel.Object)
                    return right;
            }
            return default;
        }

        /// <summary>
        /// Keeps at most one child of node among the definitions that node's relations offer and
        /// condition accepts.
        /// </summary>
        public static O AddAllowSelectObjectToParent<O, P, L>(O parent, O node, Predicate<IObjectDefinition> condition, IAddressSpace<O, P, L> addressSpace) 
            where O : class, IObject 
            where P : class, IReadOnlyProperty 
            where L : class, ILink
        {
            O border = default;
            var nodeRels = (from rel in node.Definition.Relations where condition(rel.Object) select rel).ToList();
            //Узнать есть ли в конструкции разрешенные
            foreach (var rel in nodeRels)
            {
                // The existing child is the first one found, in relation order, whose definition
                // is one of the candidates.
                border = node.FindChildByDefinition(rel.Object, 0);
                if (border != default)
                    break;
            }

            // The first candidate allowed under parent decides. An existing child of that
            // definition is returned unchanged; a child of another definition is deleted before
            // the allowed one is added. If no candidate is allowed, the existing child or default
            // is returned.
            foreach (var rel in nodeRels)
            {
                if (IsAllowedSelectObject(parent, rel.Object))
                {
                    if (border != default)
                    {
                        if (border.Definition == rel.Object)
                            return border;
                        addressSpace.Delete(border);
                    }
                    return addressSpace.AddObject(node, rel.Object);
                }
            }

            return border;
        }

        /// <summary>
        /// These three forward to the lookups of the same name on the object's definition.
        /// </summary>
        public static IObjectRelation FirstRelationByTag(this IReadOnlyObject Object, TagID tagid)
            => Object.Definition.FirstRelationByTag(tagid);

        public static IObjectRelation FirstRelationByObjectDefinition(this IReadOnlyObject Object, IObjectDefinition expected)
            => Object.Definition.FirstRelationByObjectDefinition(expected);

        public static IObjectRelation FirstRelation(this IReadOnlyObject Object, Predicate<IObjectDefinition> condition)
            => Object.Definition.FirstRelation(condition);
        /// <summary>
        /// Найти первую допустимую связь по типу и подтипу объекта
        /// </summary>
        /// <param name="Object"></param>
        /// <param name="type"></param>
        /// <param name="subtype">ObjectSubType.Undefined-проверка только по типу объекта</param>
        /// <returns></returns>
        public static IObjectRelation FirstRelationByTypeSubType(this IReadOnlyObject Object, ObjectType type, ObjectSubtype subtype)
            => Object.Definition.Relations.FirstOrDefault(rel => (rel.Object.Type == type && (int)subtype == -1) || rel.Object.EqualSubType(subtype));

        /// <summary>
        /// Passes the channel as left and the device as right, with a filter that accepts only
        /// agent definitions, so the result is the agent definition that can be created in the
        /// device for that channel.
        /// </summary>
        public static IObjectDefinition DefinitionAgentForDevice(this IReadOnlyObject device, IReadOnlyObject channel)
        {
            return DefBeetwenObjectsRight(channel, device, left => left.IsAgent());
        }

        /// <summary>
        /// Определение типа дочернего объекта, который может быть создан в right
        /// </summary>
        public static IObjectDefinition DefBeetwenObjectsRight(IReadOnlyObject left, IReadOnlyObject right, CommunicationsDefinitionsExtensions.TFindDelegate filter = default)
            => CommunicationsDefinitionsExtensions.DefBeetwenObjectDefinitionsRight(left.Definition, right.Definition, filter);
        /// <summary>
        /// Определение типа дочернего объекта, который может быть создан в left
        /// </summary>
        public static IObjectDefinition DefBeetwenObjectsLeft(IReadOnlyObject left, IReadOnlyObject right, CommunicationsDefinitionsExtensions.TFindDelegate filter = default)
            => CommunicationsDefinitionsExtensions.DefBeetwenObjectDefinitionsLeft(left.Definition, right.Definition, filter);

        /// <summary>
        /// Определение типа дочернего объекта, который может быть создан в left для left и right
        /// </summary>
        public static IObjectDefinition DefCommonObjectsLeft(IReadOnlyObject left, IReadOnlyObject right, CommunicationsDefinitionsExtensions.TFindDelegate filter = default)
            => CommunicationsDefinitionsExtensions.DefCommonObjectDefinitionsLeft(left.Definition, right.Definition, filter);
        /// <summary>
        /// Определение типа дочернего объекта, который может быть создан в right для left и right
        /// </summary>
        public static IObjectDefinition DefCommonObjectsRight(IReadOnlyObject left, IReadOnlyObject right, CommunicationsDefinitionsExtensions.TFindDelegate filter = default)
            => CommunicationsDefinitionsExtensions.DefCommonObjectDefinitionsRight(left.Definition, right.Definition, filter);
    }
}
