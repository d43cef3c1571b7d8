/*
 * Implements the remaining storage calls on DbCrud through the shared _transactor. Writes such as
 * LinkObjects and UninstallLinks run inside a transaction, and reads run without one. The
 * whole-store queries GetAllObjects, GetAllLinks, GetAllProperties, GetObjectsCount and
 * GetObjects(Guid) all start from GetAllObjectIds. GetAllObjectIds walks the object tree again on
 * every call.
 */
namespace Valnevia.Services.Space.StorageLite
{
    using Valnevia.Data.Space;
    using Valnevia.Space.Storage;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The rest of ISpaceStorage over the same three tables. The file keeps no property history and
    /// no link times, so those calls store nothing and read nothing.
    /// </summary>
    public partial class LiteStorage
    {
        /// <summary>
        /// Passes only the ids of the objects that RootObjects returns, not every id in the tree.
        /// </summary>
        public void Clear() => RemoveObjectsForever(RootObjects().Select(o => o.Id).ToArray());

        public void AddHistoryProperty(IEnumerable<PropertyHistory> updates)
        {
        }

        public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what) => 0;

        public void UpdatePropertiesHistory(IEnumerable<UpdatePropertyHistoryArgs> updates)
        {
        }

        public IEnumerable<PropertyHistory> GetObjectPropertiesHistory(int objectId) => Array.Empty<PropertyHistory>();

        public void LinkObjects(IEnumerable<LinkObjectAddArgs> links)
        {
            // Materialized first so the sequence is enumerated once, outside the callback; the
            // argument objects belong to the caller, so the OutId written below is visible to the
            // caller.
            var items = links.ToArray();
            _transactor.RunOnTransaction(connection =>
            {
                foreach (var link in items)
                {
                    // All inserts share one transaction, and OutId receives the id that InsertLink
                    // returns for the new row.
                    link.OutId = DbCrud.InsertLink(connection, Converter.ToDbLink(link.FromId, link.ToId));
                }
            });
        }

        public int RemoveLinkTimes(params LinkObjectTimeArgs[] links) => 0;

        /// <summary> A link without times ends by losing its row; the target object stays. </summary>
        public void UninstallLinks(IEnumerable<LinkObjectRemoveArgs> links)
            => _transactor.RunOnTransaction(connection => DbCrud.RemoveLinks(connection, links.Select(l => l.LinkId).ToArray()));

        public void UpdateLinksHistory(IEnumerable<LinkObjectUpdateArgs> links)
        {
        }

        /// <summary> Deactivation removes the objects with their subtrees. </summary>
        public void DeactivateObjects(IEnumerable<RemoveObjectArgs> ids) => RemoveObjectsForever(ids.Select(i => i.Id).ToArray());

        public IEnumerable<LinkObjectFullInfo> GetAllLinks() => GetLinks(GetAllObjectIds());

        public IReadOnlyList<ObjectInfo> GetAllObjects() => GetObjects(GetAllObjectIds()).ToList();

        public IReadOnlyList<ObjectProperty> GetAllProperties() => GetProperties(GetAllObjectIds());

        public IEnumerable<LinkObjectInfo> GetLinks(int fromObjectId) => GetLinks(new[] { fromObjectId });

        public IEnumerable<LinkObjectInfo> GetLinksTo(int toObjectId) => GetLinksTo(new[] { toObjectId });

        public IEnumerable<LinkObjectFullInfo> GetLinksByLinksIds(IEnumerable<int> linksIds)
        {
            IEnumerable<LinkObjectFullInfo> result = null;
            // The result is captured inside the callback, and ToArray reads the rows while the
            // connection is in use; a lazy query would only run after RunWithoutTransaction had
            // returned.
            _transactor.RunWithoutTransaction(connection => result = Converter.ToLinks(DbCrud.GetLinksByLinkIds(connection, linksIds)).ToArray());
            return result;
        }

        public IReadOnlyList<ObjectInfo> GetObjects(IEnumerable<Guid> globalIds)
        {
            // Filters in memory: every object is loaded and kept only if its GlobalId is in the
            // set, and a repeated Guid counts once.
            var ids = globalIds.ToHashSet();
            return GetAllObjects().Where(o => ids.Contains(o.GlobalId)).ToList();
        }

        /// <summary>
        /// Counts the ids from the tree walk rather than asking the database for a count.
        /// </summary>
        public long GetObjectsCount() => GetAllObjectIds().Length;

        public IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds)
        {
            IReadOnlyList<int> result = null;
            // Property ids that hit three properties of object 5 yield a single 5 after Distinct.
            _transactor.RunWithoutTransaction(connection =>
                result = DbCrud.GetPropertiesByPropertyId(connection, propertiesIds).Select(p => (int)p.ObjectOwnerId).Distinct().ToList());
            return result;
        }

        /// <summary> Every object under the utility record -1, which is left out. </summary>
        private int[] GetAllObjectIds()
        {
            var list = new List<int>();
            // The walk starts at -1 and fills list, and Distinct below drops any id the walk added
            // more than once.
            _transactor.RunWithoutTransaction(connection => DbCrud.ObtainAllSubObjectsRecursively(connection, new[] { -1 }, list));
            return list.Where(id => id != -1).Distinct().ToArray();
        }
    }
}
