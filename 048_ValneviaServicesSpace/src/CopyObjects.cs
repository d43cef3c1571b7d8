/*
 * Copies objects of an address space together with their properties, property history, link time
 * intervals and subtrees. There are two ways to walk the tree. CopyFullObject goes depth first and
 * creates one child at a time through AddChild and CreateNode. CopyObject and CopySubobjects go
 * breadth first: they gather every selected link of one depth layer, create all copies in a single
 * AddChildrenEx call, and pair the copies back to their source links by position. Callers steer
 * the walk with an FnNeedCopy rule, which sees each child's depth and link, and an FnAfterCopy
 * callback for each visited source/copy pair, while AllowedChildDefinition checks child types and
 * numbers against the parent definition's relations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space
{
    public static class CopyObjects
    {
        /// <summary>
        /// Decides whether the child reached through srcLink is copied. level is that child's depth
        /// counted from the root, so a direct child of a root object is tested at level 1.
        /// </summary>
        public delegate bool FnNeedCopy(int level, SpaceObject srcObject, Link srcLink);

        /// <summary>
        /// Follows only links whose definition has the Contains relation. Depth and object are
        /// ignored, so the whole containment subtree is copied.
        /// </summary>
        public static FnNeedCopy CopyContains = (level, srcObject, srcLink) =>
        {
            return srcLink.Definitition.Type == Data.Space.Relation.Contains;
        };

        /// <summary>
        /// Reads the CopyContains field each time it is invoked, so assigning another rule to that
        /// public field also changes this default.
        /// </summary>
        public static FnNeedCopy CopyDefaultRule = (level, srcObject, srcLink) =>
        {
            return CopyContains(level, srcObject, srcLink);
        };


        /// <summary>
        /// In both walks it runs for a pair before that pair's children are created, so the copy
        /// has no copied children yet when the callback sees it.
        /// </summary>
        public delegate void FnAfterCopy(SpaceObject srcObject, SpaceObject copyObject);

        /// <summary>
        /// Only properties that dest already has are updated, because TrySetPropertyAndDefinition
        /// skips any property type missing on dest instead of adding it.
        /// </summary>
        public static void CopyPropertsObjects(ISpace space, SpaceObject dest, IEnumerable<Valnevia.Data.Space.IReadOnlyProperty> properties)
        {
            foreach (var prop in properties.Where(prop => prop.Definition.AllowSetAndCopyPropertyValue()))
            {
                TrySetPropertyAndDefinition(space, dest, prop);
            }
        }

        public static void CopyPropertsObjects(ISpace space, SpaceObject dest, SpaceObject source)
        {
            CopyPropertsObjects(space, dest, source.Properties);
        }

        /// <summary>
        /// Depth-first copy into an existing dest. Source's properties overwrite dest's, and each
        /// link matching relation (All means every link) becomes a new child, except links to
        /// devices. Copying an object onto itself returns at once.
        /// </summary>
        public static SpaceObject CopyFullObject(
            ISpace addressSpace,
            SpaceObject dest, SpaceObject source,
            string name,
            Relation relation = Relation.All)
        {
            if (dest == source)
                return dest;

            // The walk works on links rather than objects, so source is passed as the target of
            // its link from its parent.
            var link = source.LinkFrom(source.Parent());
            CopyFullFromObject(addressSpace, dest, link, AddChild, null, relation);

            // A null, empty or whitespace name keeps the source's name.
            dest.Name = string.IsNullOrWhiteSpace(name)
                ? source.Name
                : name;

            return dest;
        }

        /// <summary>
        /// Depth-first copy that can be cancelled and is filtered by needCopy instead of a
        /// relation. Unlike the other overload, dest's own properties are not overwritten, and
        /// device links are not excluded. Cancelling stops the walk but keeps the children created
        /// so far.
        /// </summary>
        public static SpaceObject CopyFullObject(
            ISpace space,
            SpaceObject dest, SpaceObject source,
            string name,
            CancellationToken cancellation,
            FnNeedCopy needCopy = null,
            FnAfterCopy afterCopy = null)
        {
            if (dest == source)
                return dest;

            if (cancellation.IsCancellationRequested)
                return dest;

            var link = source.LinkFrom(source.Parent());
            // Starting from source's own depth lets needCopy see absolute depths: for a source at
            // depth 2, its children are tested at level 3.
            CopyFullFromObject(space, dest, link, AddChild, cancellation, GetLevel(source), needCopy: needCopy, afterCopy: afterCopy);
            dest.Name = string.IsNullOrWhiteSpace(name)
                ? source.Name
                : name;

            return dest;
        }

        /// <summary>
        /// Creates a new object under where as a copy of source, then copies its subtree breadth
        /// first as chosen by NeedCopy. Returns null if cancelled before starting or if creation
        /// fails. NeedCopy must not be null, because the breadth-first walk calls it directly.
        /// </summary>
        public static SpaceObject CopyObject(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            SpaceObject where,
            SpaceObject source,
            CancellationToken cancellation,
            string name,
            FnNeedCopy NeedCopy,
            FnAfterCopy AfterCopy = null)
        {
            if (cancellation.IsCancellationRequested)
                return null;

            // where's definition must list source's definition as a child it can contain.
            // Otherwise this throws before anything is created.
            var def = where.Definition.ContainsChild((Data.Space.ObjectConsts)source.Definition.ID);
            if (def == null)
                throw new Exception($"Объект с типом {source.Definition.Name} нельзя создать в {where.Definition.Name}");

            // Passing no link properties gives the new incoming link a coefficient of 1 and no
            // time bounds.
            if (!TryCreateObjectCopy(spaceLogic, space, where, source, name, null, out var newobj))
                return null;

            CopySubobjects(spaceLogic, space, newobj, source, cancellation, NeedCopy, AfterCopy);

            return newobj;
        }


        /// <summary>
        /// Creates one object under where with source's copyable property values, then copies an
        /// agent's device properties and any property history. For an agent that has a device, the
        /// new object is created with the device's definition, which CheckResults accepts as a
        /// match. Returns false only when AddObjectWithProperties returns null.
        /// </summary>
        private static bool TryCreateObjectCopy(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            SpaceObject where,
            SpaceObject source,
            string name,
            Data.TimeIntervalWithK? linkProps,
            out SpaceObject newobj)
        {
            var propertyArgs = PreparePropertyArgs(source.Properties, out var hasHistorical);
            var args = propertyArgs.Select(x => new Data.ObjectPropertyInfo(x.Type, x.Value, x.Timestamp, x.Quality)).ToList();

            var definition = source.Definition;
            if (source.Definition.IsAgent())
                definition = source.GetDevice()?.Definition ?? source.Definition;

            // linkProps supplies the coefficient and first time interval of the new incoming link.
            // Its bounds are passed as UTC.
            newobj = spaceLogic.AddObjectWithProperties(where, definition, name, linkProps?.Coef ?? 1d, linkProps?.From.UtcDateTime, linkProps?.To.UtcDateTime, args);
            if (newobj == null)
                return false;

            // For an agent, each copyable property of the source device is written to the same
            // property type on the new object's device. This can only happen after creation,
            // because the new device exists only then.
            if (source.Definition.IsAgent())
            {
                SpaceObject srcDev = source.GetDevice();
                SpaceObject newDev = newobj.GetDevice();
                if (srcDev != null && newDev != null)
                {
                    var agentAddressArgs = PreparePropertyArgs(srcDev.Properties, out _)
                        .Select(x => (newDev[x.Type], (object)x.Value, x.Quality)).ToArray();

                    space.UpdateProperties(space, agentAddressArgs);
                }
            }

            // Creation stores only current values. Older values are added afterwards as history,
            // and only when at least one copied property is historical.
            if (hasHistorical)
            {
                CopyPropertyHistory(space, source, newobj, propertyArgs);
            }
            
            return true;
        }

        /// <summary>
        /// Breadth-first copy of source's children onto an existing dest. AfterCopy first receives
        /// the pair (source, dest), and then each child pair as its layer is reached.
        /// </summary>
        public static SpaceObject CopySubobjects(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            SpaceObject dest, SpaceObject source,
            CancellationToken cancellation,
            FnNeedCopy NeedCopy,
            FnAfterCopy AfterCopy = null)
        {
            if (dest == source)
                return dest;

            if (cancellation.IsCancellationRequested)
                return dest;

            var link = source.LinkFrom(source.Parent());
            // The walk starts with a single target that pairs dest with source's link, at source's
            // own depth.
            CopyFullFromObjectsEx2(spaceLogic, space, new[] { (dest, link) }, AddChildrenEx, cancellation, GetLevel(source), NeedCopy, AfterCopy);

            return dest;
        }


        /// <summary>
        /// Counts ancestors: a root is at level 0, its child at 1 and its grandchild at 2.
        /// </summary>
        private static int GetLevel(SpaceObject obj)
        {
            int level = 0;
            while ((obj = obj.Parent()) != null)
            {
                level++;
            }

            return level;
        }


        /// <summary>
        /// Depth-first copy that first overwrites dest's properties from srcLink.To, then recurses
        /// into each child. addChild may return null (an agent linked to a logical channel, or a
        /// child type that is not allowed). The next call then returns at once, so that branch goes
        /// no deeper.
        /// </summary>
        private static void CopyFullFromObject(
            ISpace space,
            SpaceObject dest,
            Link srcLink,
            FnCreateAgent addChild,
            FnCreateAgent addOwners,
            Relation relation = Relation.All)
        {
            SpaceObject srcNode = srcLink.To;

            if (dest == null || srcNode == null || dest == srcNode)
                return;

            CopyPropertsObjects(space, dest, srcNode);

            // addOwners is null when called from CopyFullObject, so nothing runs here on that
            // path.
            addOwners?.Invoke(space, dest, srcLink);

            var links = relation == Relation.All
                ? srcNode.Links().ToArray()
                : srcNode.Links().Where(l => l.Is(relation)).ToArray();

            foreach (Link link in links)
            {
                // Children whose definition is a device are never created in this walk.
                if (!link.To.Definition.IsDevice())
                {
                    SpaceObject newDst = addChild(space, dest, link);
                    CopyFullFromObject(space, newDst, link, addChild, addOwners, relation);
                }
            }
        }


        /// <summary>
        /// Breadth-first walk in which each call handles one depth layer. It gathers the selected
        /// links of all targets, creates every copy in one CreateObjects call, then recurses with
        /// the copies paired to their source links as the next layer. The recursion ends when no
        /// link is selected.
        /// </summary>
        private static void CopyFullFromObjectsEx2(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            IEnumerable<(SpaceObject, Link)> targets,
            FnCreateObjectsEx CreateObjects,
            CancellationToken cancellation,
            int level,
            FnNeedCopy NeedCopy,
            FnAfterCopy AfterCopy = null)
        {
            if (cancellation.IsCancellationRequested)
                return;

            // After this increment, level is the depth of the children examined in this layer.
            level++;

            var addList = new List<(SpaceObject, IReadOnlyList<Link>)>();
            foreach (var (dest, srcLink) in targets)
            {
                // Each target's copy was already created in the previous layer, or is the caller's
                // dest for the first layer.
                AfterCopy?.Invoke(srcLink.To, dest);

                var links = new List<Link>();

                foreach (var link in srcLink.To.Links())
                {
                    // Cancelling while links are being gathered returns before CreateObjects, so
                    // none of this layer is created. Earlier layers remain.
                    if (cancellation.IsCancellationRequested)
                        return;

                    // A child must pass both the caller's rule and the type and number check
                    // against the copy that will become its parent.
                    if (NeedCopy(level, link.To, link) && AllowedChildDefinition(dest, link.To.Definition, link.To.GetNumber()))
                        links.Add(link);
                }

                // Targets with no selected links are left out. Every addList entry therefore holds
                // at least one link, which the positional walks in AddChildrenEx rely on.
                if (links.Count > 0)
                    addList.Add((dest, links));
            }

            // CreateObjects must return exactly one object per link, in the order of the flattened
            // addList. BuildTargets verifies this.
            var copies = CreateObjects(spaceLogic, space, addList);
            var newTargets = BuildTargets(copies, addList);

            if (newTargets.Count > 0)
                CopyFullFromObjectsEx2(
                    spaceLogic,
                    space,
                    newTargets,
                    CreateObjects,
                    cancellation,
                    level,
                    NeedCopy, AfterCopy);
        }

        /// <summary>
        /// Pairs each copy with the link whose target it copies, by position in the flattened
        /// addList. Example: addList [(A,[l1,l2]),(B,[l3])] with copies [c1,c2,c3] gives
        /// (c1,l1),(c2,l2),(c3,l3), so the next layer reads c1's children from l1.To.
        /// </summary>
        private static IReadOnlyList<(SpaceObject, Link)> BuildTargets(
            IReadOnlyList<SpaceObject> copies,
            List<(SpaceObject, IReadOnlyList<Link>)> addList)
        {
            CheckResults(copies, addList);

            int p = 0;
            var targets = new List<(SpaceObject, Link)>();
            foreach (var link in EnumerateLinks(addList))
            {
                var copy = copies[p];
                targets.Add((copy, link));
                p++;
            }

            return targets;
        }

        /// <summary>
        /// Throws InvalidOperationException when the number of copies differs from the total number
        /// of links, or when a copy does not match its link's target in name and definition.
        /// </summary>
        private static void CheckResults(IReadOnlyList<SpaceObject> copies, List<(SpaceObject, IReadOnlyList<Link>)> addList)
        {
            int addListTotalCount = addList.Select(l => l.Item2.Count).Sum();
            if (copies.Count != addListTotalCount)
                throw new InvalidOperationException(string.Format(Properties.Resources.NumberOfCopiesDoesNotSame, copies.Count, addListTotalCount));

            int i = 0;
            foreach (var link in EnumerateLinks(addList))
            {
                var copy = copies[i];

                // проверка, что в copies в том же порядке, что и в addList
                if (copy.Name != link.To.Name)
                    throw new InvalidOperationException(Properties.Resources.WrongItemsOrder);

                // A name match alone is not enough, so the type is compared as well. An agent's copy
                // may carry its device's definition.
                if (copy.Definition.ID != link.To.Definition.ID
                    && !(link.To.Definition.IsAgent() && copy.Definition.ID == link.To.GetDevice()?.Definition.ID))
                    throw new InvalidOperationException(Properties.Resources.WrongItemsOrder);
                
                i++;
            }
        }

        /// <summary>
        /// Flattens the link lists in order, which gives the sequence the copies are matched
        /// against.
        /// </summary>
        private static IEnumerable<Link> EnumerateLinks(
            IEnumerable<(SpaceObject, IReadOnlyList<Link>)> targets)
            => targets.Select(t => t.Item2).SelectMany(l => l);


        /// <summary>
        /// Depth-first walk with cancellation and a caller rule. It does not overwrite dest's
        /// properties and does not skip devices. afterCopy runs for each pair reached, and a null
        /// result from addChild ends that branch.
        /// </summary>
        private static void CopyFullFromObject(
            ISpace space,
            SpaceObject dest,
            Link srcLink,
            FnCreateAgent addChild,
            CancellationToken cancellation,
            int level,
            FnNeedCopy needCopy = null,
            FnAfterCopy afterCopy = null)
        {
            SpaceObject srcNode = srcLink.To;

            if (dest == null || srcNode == null || dest == srcNode)
                return;

            if (cancellation.IsCancellationRequested)
                return;

            afterCopy?.Invoke(srcNode, dest);

            var links = srcNode.Links();
            level++;
            foreach (var link in links)
            {
                if (cancellation.IsCancellationRequested)
                    return;

                // With no needCopy, every link is followed, whatever its relation.
                if (needCopy == null || needCopy(level, link.To, link))
                {
                    var newDst = addChild(space, dest, link);
                    CopyFullFromObject(space, newDst, link, addChild, cancellation, level, needCopy, afterCopy);
                }
            }
        }


        /// <summary>
        /// When an agent is found under a logical channel, the source agent itself is linked to
        /// dest rather than duplicated. Returning null then stops the depth-first walk below it.
        /// Any other child is copied through CreateNode.
        /// </summary>
        private static SpaceObject AddChild(ISpace addressSpace, SpaceObject dest, Link srcLink)
        {
            SpaceObject srcNode = srcLink.To;
            if (dest.IsLogicalChannel() && srcNode.Definition.IsAgent())
            {
                addressSpace.Link(new[] { (dest, srcNode) });
                return null;
            }

            return CreateNode(addressSpace, dest, srcLink);
        }


        /// <summary>
        /// Serves as the FnCreateObjectsEx for the breadth-first walk. For a link whose definition
        /// has RequiredCount &gt; 0, an existing child of the parent with the same definition and
        /// number is reused, and its property values and name are overwritten from the source.
        /// Every other link gets a new object from TryCreateObjectCopy.
        /// </summary>
        private static IReadOnlyList<SpaceObject> AddChildrenEx(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            IReadOnlyList<(SpaceObject, IReadOnlyList<Link>)> targets)
        {
            var result = new List<SpaceObject>();
            var reusedObjects = new List<SpaceObject>();
            var reusedTargets = new List<(SpaceObject, IReadOnlyList<Link>)>();

            foreach (var (parent, links) in targets)
            {
                foreach (var link in links)
                {
                    SpaceObject source = link.To;
                    if (link.Definitition.RequiredCount > 0)
                    {
                        // Matches on definition and number, and the first matching child is taken.
                        SpaceObject exist = parent.AllLinks.FirstOrDefault(x => x.To.Is(source.Definition.AsObjectConsts()) && x.To.GetNumber() == source.GetNumber())?.To;
                        if (exist != null)
                        {
                            var propArgs = PreparePropertyArgs(source.Properties, out _)
                                .Select(x => (exist[x.Type], (object)x.Value, x.Quality))
                                .ToArray();
                            space.UpdateProperties(space, propArgs);

                            space.Rename(space, new[] { (exist, source.Name) });

                            result.Add(exist);
                            reusedObjects.Add(exist);
                            reusedTargets.Add((parent, new[] { link }));

                            continue;
                        }
                    }

                    // Only the first time interval is used at creation. The remaining intervals
                    // are added later by CopyIncomingLinksHistory. The link must have at least one
                    // interval.
                    var times = new Data.TimeIntervalWithK(
                        link.Times[0].From,
                        link.Times[0].To,
                        link.Times[0].Coef);

                    // When creation fails, nothing is added for this link, so result is one short
                    // and CheckResults throws later in BuildTargets.
                    if (TryCreateObjectCopy(spaceLogic, space, parent, source, source.Name, times, out var newObject))
                    {
                        result.Add(newObject);
                    }
                }
            }


            // Both history copies walk objects against targets by position. They assume exactly one
            // object per link. Property history is added here only for reused objects, since new
            // copies already received it at creation.
            CopyIncomingLinksHistory(space, result, targets);
            CopyPropertiesHistory(space, reusedObjects, reusedTargets);


            return result;
        }

        /// <summary>
        /// Adds, for each reused object, every value except the first of its source's historical
        /// properties. Objects are paired with targets by position: j steps through one target's
        /// links, and i moves to the next target when j reaches that target's link count.
        /// </summary>
        private static void CopyPropertiesHistory(
            ISpace space,
            IReadOnlyList<SpaceObject> newObjects,
            IReadOnlyList<(SpaceObject Item1, IReadOnlyList<Link> Item2)> targets)
        {
            var allHistoryList = new List<Data.Space.PropertyHistoryItem<Property>>();

            int i = 0;
            int j = 0;
            foreach (var obj in newObjects)
            {
                var links = targets[i].Item2;
                foreach (var p in links[j].To.Properties)
                {
                    if (p.IsHistorical())
                    {
                        // Values[0] is taken as the current value, already written by
                        // UpdateProperties, so only the later values are added.
                        var values = p.Values;
                        if (values.Length > 1)
                        {
                            Property dstProperty = obj[p.Type()];
                            if (dstProperty != null)
                            {
                                allHistoryList.AddRange(values.Skip(1)
                                    .Select(v => new Data.Space.PropertyHistoryItem<Property>(dstProperty, v.Value, v.Quality, v.Timestamp)));
                            }
                        }
                    }
                }

                j++;
                if (j == links.Count)
                {
                    i++;
                    j = 0;
                }
            }

            if (allHistoryList.Count > 0)
                space.AddToHistory(allHistoryList.ToArray());
        }

        /// <summary>
        /// Gives the first incoming link of each object every time interval of its source link
        /// after the first, using the same positional walk. Reused objects are included, so their
        /// existing incoming link gains those intervals too. space.Add is called even with an empty
        /// array.
        /// </summary>
        private static void CopyIncomingLinksHistory(
            ISpace space,
            IReadOnlyList<SpaceObject> newObjects,
            IReadOnlyList<(SpaceObject Item1, IReadOnlyList<Link> Item2)> targets)
        {
            var allLinksHistory = new List<(Link, DateTimeOffset, DateTimeOffset, double)>();

            int i = 0;
            int j = 0;
            foreach (var obj in newObjects)
            {
                var links = targets[i].Item2;

                Link link = links[j];
                // The object's first incoming link is taken as the link from its parent.
                Link newlink = obj.IncomingLinks().FirstOrDefault();
                if (newlink != null && link.Times.Length > 1)
                {
                    foreach (var t in link.Times.Skip(1))
                    {
                        allLinksHistory.Add((newlink, t.From, t.To, t.Coef));
                    }
                }

                j++;
                if (j == links.Count)
                {
                    i++;
                    j = 0;
                }
            }

            space.Add(allLinksHistory.ToArray());
        }


        /// <summary>
        /// Creates a copy of srcLink.To under dest only when AllowedChildDefinition permits it. The
        /// new link gets the source's first time interval and coefficient, and the remaining
        /// intervals and property history are added afterwards. Returns null when the child is not
        /// allowed.
        /// </summary>
        private static SpaceObject CreateNode(ISpace space, SpaceObject dest, Link srcLink)
        {
            SpaceObject srcNode = srcLink.To;
            Data.Space.IObjectDefinition defSrcNode = srcNode.Definition;
            if (AllowedChildDefinition(dest, defSrcNode, srcNode.GetNumber()))
            {
                var propertyArgs = PreparePropertyArgs(srcNode.Properties, out var hasHistorical);
                var newNode = space.AddObjects(dest, new[] { (defSrcNode, srcNode.Name, propertyArgs, srcLink.Times[0].Coef, new Data.TimeInterval(srcLink.Times[0].From, srcLink.Times[0].To)) }).FirstOrDefault();

                Link newlink = newNode.IncomingLinks().FirstOrDefault();
                if (newlink != null && srcLink.Times.Length > 1)
                {
                    space.Add(srcLink.Times.Skip(1)
                        .Select(t => (newlink, t.From, t.To, t.Coef))
                        .ToArray());
                }

                if (hasHistorical)
                {
                    CopyPropertyHistory(space, srcNode, newNode, propertyArgs);
                }

                return newNode;
            }

            return null;
        }

        /// <summary>
        /// Turns copyable properties into storage arguments holding the current value, a UTC
        /// timestamp and the quality. hasHistorical reports whether any of the copied properties is
        /// historical.
        /// </summary>
        public static Valnevia.Space.Storage.PropertyArgs[] PreparePropertyArgs(IEnumerable<Valnevia.Data.Space.IReadOnlyProperty> properties, out bool hasHistorical)
        {
            var props = properties
                .Where(prop => prop.Definition.AllowSetAndCopyPropertyValue())
                .ToArray();

            var hasHist = false;
            // hasHist is set inside the lambda, which runs only while ToArray enumerates, so it is
            // read after ToArray has finished.
            var propertyArgs = props.Select(p =>
            {
                if (!hasHist && p.IsHistorical())
                    hasHist = true;

                return new Valnevia.Space.Storage.PropertyArgs
                {
                    PropertyDefinitionId = (int)p.Definition.Type,
                    Value = p.Value,
                    Timestamp = p.Timestamp.UtcDateTime,
                    Quality = p.Quality
                };
            }).ToArray();
            hasHistorical = hasHist;

            return propertyArgs;
        }

        /// <summary>
        /// For each property listed in propertyArgs, copies the source's historical values after
        /// the first onto the same property type of dst. Properties missing on either side, or
        /// holding a single value, are skipped. AddToHistory is called even when nothing was
        /// collected.
        /// </summary>
        public static void CopyPropertyHistory(
            ISpace space,
            SpaceObject src,
            SpaceObject dst,
            IEnumerable<Valnevia.Space.Storage.PropertyArgs> propertyArgs)
        {
            var allHistoryList = new List<Data.Space.PropertyHistoryItem<Property>>();
            foreach (var p in propertyArgs)
            {
                var propSrc = src[(Data.Space.PropertyType)p.PropertyDefinitionId];
                if (propSrc != null && propSrc.IsHistorical())
                {
                    var values = propSrc.Values;
                    if (values.Length > 1)
                    {

                        Property propDst = dst[(Data.Space.PropertyType)p.PropertyDefinitionId];
                        if (propDst != null)
                        {
                            allHistoryList.AddRange(values.Skip(1)
                                .Select(v => new Data.Space.PropertyHistoryItem<Property>(propDst, v.Value, v.Quality, v.Timestamp))
                                .ToArray());
                        }
                    }
                }
            }

            space.AddToHistory(allHistoryList.ToArray());
        }

        /// <summary>
        /// Writes propSource's current value onto node's property of the same type, with its older
        /// values added as history. Nothing is written when node lacks the property, since null
        /// compared with false fails, or when the property carries the
        /// CoordinatesConvertedByNaturalFormat tag. Returns node's property, or null when it is
        /// missing.
        /// </summary>
        private static Property TrySetPropertyAndDefinition(ISpace space, SpaceObject node, Valnevia.Data.Space.IReadOnlyProperty propSource)
        {
            Property propNode = node[propSource.Definition.Type];
            if (propNode?.CheckTag(Valnevia.Data.TagID.CoordinatesConvertedByNaturalFormat) == false)
            {
                space.UpdateProperty(propNode, propSource.Value, propSource.Quality, propSource.Timestamp);

                if (propSource.Values.Length > 1)
                {
                    space.AddToHistory(propSource.Values
                        .Skip(1)
                        .Select(v => new Data.Space.PropertyHistoryItem<Property>(propNode, v.Value, v.Quality, v.Timestamp))
                        .ToArray());
                }
            }

            return propNode;
        }

        private static bool AllowedChildDefinition_ContainsRule(SpaceObject parent, Valnevia.Data.Space.IObjectRelation rel)
        {
            return rel.Type == Data.Space.Relation.Contains;
        }

        private static bool AllowedChildDefinition_AgentRule(SpaceObject parent, Valnevia.Data.Space.IObjectRelation rel)
        {
            return parent.Is(Data.Space.ObjectConsts.Contains_Array) && rel.Object.IsAgent();
        }

        private static bool AllowedChildDefinition_DeviceRule(SpaceObject parent, Valnevia.Data.Space.IObjectRelation rel)
        {
            return parent.IsAgent() && rel.Object.IsDevice();
        }

        /// <summary>
        /// The child number must lie in the inclusive range MinNumber to MaxNumber, and a MaxNumber
        /// of 0 or less rejects every number. With Min 1 and Max 4, 4 passes while 0 and 5 fail.
        /// </summary>
        private static bool AllowedChildDefinition_NumberRule(SpaceObject parent, Valnevia.Data.Space.IObjectRelation r, int number)
        {
            return r.MaxNumber > 0 && number >= r.MinNumber && !(number > r.MaxNumber);
        }

        /// <summary>
        /// A child is allowed when some relation of the parent's definition has def as its object,
        /// its number is in range, and at least one holds: the relation is Contains, an agent sits
        /// under a Contains_Array parent, or a device sits under an agent parent.
        /// </summary>
        private static bool AllowedChildDefinition(SpaceObject parent, Valnevia.Data.Space.IObjectDefinition def, int number)
        {
            // Проверка, что объект с таким определением может быть вложенным для TO
            return parent.Definition.Relations.Any(
                r => r.Object == def
                    && (AllowedChildDefinition_ContainsRule(parent, r)
                            || AllowedChildDefinition_AgentRule(parent, r)
                            || AllowedChildDefinition_DeviceRule(parent, r))
                    && AllowedChildDefinition_NumberRule(parent, r, number));
        }

        /// <summary>
        /// AddChild implements this. It returns the created child, or null when there is nothing to
        /// recurse into.
        /// </summary>
        public delegate SpaceObject FnCreateAgent(ISpace addressSpace, SpaceObject destNode, Link srcLink);
        /// <summary>
        /// AddChildrenEx implements this. It returns the copies in the flattened order of the links
        /// in targets.
        /// </summary>
        public delegate IReadOnlyList<SpaceObject> FnCreateObjectsEx(
            Valnevia.Services.Space.Logic.ISpaceLogic spaceLogic,
            ISpace space,
            IReadOnlyList<(SpaceObject, IReadOnlyList<Link>)> targets);
    }
}
