/*
 * Searches an object graph for children and properties that match a definition, type, tag, ID or
 * predicate. Most public finders wrap a condition in a lambda and pass it to FinderObject, which
 * returns the first match, or to FinderObjects, which collects all matches. Child searches get
 * their candidates through ChildrensObject, so the objects tested are the link targets that the
 * recursion descends into. Property searches test the Properties of each object they visit.
 * FindAnalog and the predicate overload of FindChild walk Children() directly instead.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic
{
    public static class FnFinders
    {
        
        public static O FindAnalog<O>(O owner, O childSample) 
            where O: class, IReadOnlyObject
        {
            return FindAnalog<O>(owner, childSample.Definition, childSample.GetNumber(), childSample.Name);

        }

        /// <summary>
        /// Searches owner's children in two passes. The first returns any child with the same
        /// definition reference. The second returns a child with the given name. Both passes also
        /// require the number unless number is negative.
        /// </summary>
        public static O FindAnalog<O>(O owner, IObjectDefinition definition, int number, string nodeName)
           where O : class, IReadOnlyObject
        {
            // Taken once so that both passes scan the same children.
            var allchild = owner.Children().ToArray();
            foreach (var node in allchild)
                if (node.Definition == definition)
                    if  (number < 0 || node.GetNumber() == number)                     
                        return node;

            O nameobj = null;
            if (!string.IsNullOrWhiteSpace(nodeName))
                foreach (var node in allchild)                    
                    if (node.Name == nodeName)
                    {
                        // Remembers the latest name match even when its number differs, so that it
                        // can serve as the fallback.
                        nameobj = node;
                        if (number < 0 || node.GetNumber() == number)
                            return node;
                    }

            // For example, number 2 with no definition match and one child named nodeName numbered
            // 3 returns that child. No name match, or a blank nodeName, gives null.
            return nameobj;                   
        }


        /// <summary>
        /// Child finders pass depth - 1 to FinderObject.Find, so depth 0 and 1 both test only
        /// direct link targets, and depth 2 also tests their targets. The objects are compared by
        /// reference.
        /// </summary>
        public static IReadOnlyObject FindChild(this IReadOnlyObject Object, IReadOnlyObject child, int depth = 0)
            => FinderObject<IReadOnlyObject, IReadOnlyObject>.Find(Object, child, ChildrensObject, (o, expect) => o == expect, depth - 1);

        public static IReadOnlyObject FindChild(this IReadOnlyObject Object, ObjectType objectType, int depth = 0)
            => FinderObject<IReadOnlyObject, ObjectType>.Find(Object, objectType, ChildrensObject, (o, expect) => o.Definition.Type == expect, depth - 1);

        public static IReadOnlyObject FindChild(this IReadOnlyObject Object, ObjectType objectType, ObjectSubtype objectSubtype, int depth = 0)
            => FinderObject<IReadOnlyObject, Tuple<ObjectType, ObjectSubtype>>.Find(Object, new Tuple<ObjectType, ObjectSubtype>(objectType, objectSubtype), ChildrensObject, IsObjectTypeAndSubtype, depth - 1);
            
        private static bool IsObjectTypeAndSubtype(IReadOnlyObject Object, Tuple<ObjectType, ObjectSubtype> expect) 
            => Object.Definition.Type == expect.Item1 && Object.Definition.SubType.ID == expect.Item2;


        /// <summary>
        /// Walks Children() depth first: each child is tested, then in Recursive mode its whole
        /// subtree, before its next sibling. default(O) means nothing matched.
        /// </summary>
        public static O FindChild<O>(this O parent, Predicate<O> condition, SearchMode searchMode = SearchMode.OneLevel)
            where O : IReadOnlyObject
        {
            foreach (var node in parent.Children())
            {
                if (condition(node))
                    return node;

                if (searchMode == SearchMode.Recursive)
                {
                    var findnode = FindChild<O>(node, condition, searchMode);
                    if (findnode != null)
                        return findnode;
                }
            }
            return default(O);
        }
        
        

        public static IReadOnlyObject FindChildByTag(this IReadOnlyObject Object, TagID tagid, int depth = 0)
            => FinderObject<IReadOnlyObject, TagID>.Find(Object, tagid, ChildrensObject, (o, tag) => o.CheckTag(tag), depth - 1);
        

        /// <summary>
        /// Collects every match rather than the first. Depth reaches the same levels as in
        /// FindChild, because FinderObjects decrements it itself.
        /// </summary>
        public static IEnumerable<IReadOnlyObject> FindChildrenByTags(this IReadOnlyObject @object, IEnumerable<TagID> tags, int depth = 0, bool strictCondition = true)
        {
            return FinderObjects<IReadOnlyObject, IEnumerable<TagID>>.Find(@object, tags, ChildrensObject, (o, tag) => {
                // Strict mode needs every tag and non-strict mode needs any one. For tags A and B
                // on an object tagged only A, strict gives false and non-strict gives true.
                if (strictCondition)
                    foreach (var t in tag)
                        if (!o.CheckTag(t))
                            return false;
                        else;
                else
                    foreach (var t in tag)
                        if (o.CheckTag(t))
                            return true;
                // Reached when no tag decided early: true in strict mode, false otherwise. So an
                // empty tag list matches every child only in strict mode.
                return strictCondition;
            }, depth);
        }
            
        /// <summary>
        /// Compares the definition by reference and casts the found link target to O.
        /// </summary>
        public static O FindChildByDefinition<O>(this O Object, IObjectDefinition def, int depth = 0)
            where O: IReadOnlyObject
            => (O)FinderObject<IReadOnlyObject, IObjectDefinition>.Find(Object, def, ChildrensObject, (o, expect) => o.Definition == expect, depth - 1);

        public static IReadOnlyObject FindChildByDefinition(this IReadOnlyObject Object, int def, int depth = 0)
            => FinderObject< IReadOnlyObject, int>.Find(Object, def, ChildrensObject, (o, expect) => o.Definition.ID == expect, depth - 1);

        /// <summary>
        /// Property finders pass depth unchanged, so depth 0 checks only the object's own
        /// properties and depth 1 adds those of its link targets.
        /// </summary>
        public static IReadOnlyProperty FindProperty(this IReadOnlyObject Object, PropertyType val, int depth = 0)
            => FinderObject<IReadOnlyProperty, PropertyType>.Find(Object, val, (o) => o.Properties, (property, expect) => property.Definition.Type == expect, depth);

        /// <summary>
        /// The ID must always match. The tag narrows the match unless it is -1, the default, or
        /// TagID.Undefined.
        /// </summary>
        public static IReadOnlyProperty FindPropertyByIDorTag(IReadOnlyObject Object, int propertyID, TagID Tag = (TagID)(-1), int depth = 0)
            => FinderObject<IReadOnlyProperty, Tuple<int, TagID>>.Find(
                Object, 
                new Tuple<int, TagID>(propertyID, Tag),
                (o) => o.Properties, 
                IsPropertyTagOrID, 
                depth);

        /// <summary>
        /// Same as FindPropertyByIDorTag, but matches the definition's BaseID instead of its ID.
        /// </summary>
        public static IReadOnlyProperty FindPropertyByBaseIDorTag(IReadOnlyObject Object, int propertyID, TagID Tag = (TagID)(-1), int depth = 0)
           => FinderObject<IReadOnlyProperty, Tuple<int, TagID>>.Find(
               Object,
               new Tuple<int, TagID>(propertyID, Tag),
               (o) => o.Properties,
               IsPropertyTagOrBaseID,
               depth);

        public static IReadOnlyObject FindChildByDefinitionId(IReadOnlyObject Object, int objectID, int depth = 0)
            => FinderObject<IReadOnlyObject, int>.Find(Object, objectID, ChildrensObject, (o, expect) => o.Definition.ID == expect, depth - 1);

        /// <summary>
        /// Matches the object's own Id, whereas FindChildByDefinitionId matches its definition's
        /// ID.
        /// </summary>
        public static IReadOnlyObject FindChildById(IReadOnlyObject Object, int objectID, int depth = 0)
            => FinderObject<IReadOnlyObject, int>.Find(Object, objectID, ChildrensObject, (o, expect) => o.Id == expect, depth - 1);

        /// <summary>
        /// Treats the targets of an object's links as its children for the Links-based finders.
        /// </summary>
        private static IEnumerable<O> ChildrensObject<O>(O Object)
            where O: IReadOnlyObject
            => Object.Links().Select(l => l.To).Cast<O>();
        

        public static IReadOnlyProperty FindPropertyByTag(IReadOnlyObject Object, TagID tagid, int depth = 0)
            => FinderObject<IReadOnlyProperty, TagID>.Find(Object, tagid, (o) => o.Properties, (property, expect) => property.CheckTag(expect), depth);


        /// <summary>
        /// Returns the first match. It tests every candidate of the current object before
        /// descending, then searches each link target in turn, depth first. A null object gives
        /// null.
        /// </summary>
        internal static class FinderObject<Tres, Tpar>
            where Tres: class
        {
            public delegate IEnumerable<Tres> TEnumerator(IReadOnlyObject Object);
            public delegate bool TEqualler(Tres Object, Tpar par);
            public static Tres Find(IReadOnlyObject Object, Tpar param, TEnumerator enumerator, TEqualler equaller, int depth)
            {
                if (Object != null)
                {
                    foreach (var elem in enumerator(Object))
                        if (equaller(elem, param))
                            return elem;
                       
                    // The post-decrement compares the old value. A depth of 0 or less stops here,
                    // while 1 recurses with 0, so link targets test their own candidates but go no
                    // deeper.
                    if (depth-- > 0)
                    {
                        foreach (var link in Object.Links())
                        {
                            var testobj = Find(link.To, param, enumerator, equaller, depth);
                            if (testobj != null)
                                return testobj;
                        }
                    }
                }
                return null;
            }
        }


        /// <summary>
        /// Returns every match in visiting order: each candidate, then its matches from below,
        /// before the next candidate. A null start gives an empty list.
        /// </summary>
        internal class FinderObjects<Tres, Tpar>
            where Tres: class
        {
            public delegate IEnumerable<Tres> TEnumerator(Tres @object);
            public delegate bool TEqualler(Tres @object, Tpar par);
            public static IEnumerable<Tres> Find(Tres @object, Tpar param, TEnumerator enumerator, TEqualler equaller, int depth)
            {
                var list = new List<Tres>();
                // Decrements before use, so only a depth of 2 or more makes the search recurse
                // into candidates.
                depth = depth - 1;
                if (@object == null)
                    return list;

                foreach (var elem in enumerator(@object))
                {
                    if (equaller(elem, param))
                        list.Add(elem);

                    if (depth > 0)
                        list.AddRange( Find(elem, param, enumerator, equaller, depth));
                }
                return list;
            }
        }

        private static bool IsPropertyTagOrBaseID(IReadOnlyProperty property, Tuple<int, TagID> expect)
            => property.Definition.BaseID == expect.Item1 && 
               (expect.Item2 == (TagID)(-1) || expect.Item2 == TagID.Undefined || property.CheckTag(expect.Item2));

        private static bool IsPropertyTagOrID(IReadOnlyProperty property, Tuple<int, TagID> expect)
            => property.Definition.ID == expect.Item1 &&
               (expect.Item2 == (TagID)(-1) || expect.Item2 == TagID.Undefined || property.CheckTag(expect.Item2));

    }
}
