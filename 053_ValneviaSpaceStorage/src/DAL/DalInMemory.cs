/*
 * Keeps storage-layer records for objects, properties, links, link time history, blobs and
 * meterings in the collections of a shared DalContext, so no database is involved. Add methods
 * write straight into those collections, and lookups filter them with LINQ. Most lookups are
 * deferred, so they see the collections as they are when enumerated, not when called. Transaction
 * and session calls do nothing, so every change is visible at once. Many update, remove and
 * raw-query operations throw NotImplementedException.
 */
using Valnevia.Space.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Utils.Extensions;
using DbObjects = Valnevia.Space.Storage.DAL.DbObjects;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage.DAL;

public class DalInMemory : IDal
{
    /// <summary>
    /// The only state this class holds; all reads and writes go through these collections, which
    /// other users of the same context share.
    /// </summary>
    private readonly DalContext _dalContext;

    public DalInMemory(DalContext dalContext)
    {
        _dalContext = dalContext;
    }

    public void AddBlob(int idBlob, byte[] value, DateTime timestamp)
    {
        _dalContext.Blobs.Add(new DbObjects.TblBlobs()
        {
            IdBlob = idBlob,
            BlobValue = value,
            TimeStamp = timestamp,
        });
    }

    public void AddBlobs(IEnumerable<DbObjects.TblBlobs> blobsInfos)
    {
        _dalContext.Blobs.AddRange(blobsInfos);
    }

    public void AddHistoryProperty(DbObjects.TblHistoryChangeProperties historyChangeProperties)
    {
        _dalContext.HistoryChangeProperties.Add(historyChangeProperties);
    }

    /// <summary>
    /// Each link gets a fresh id from the context's NewId before it is stored, overwriting any id
    /// the caller set. The returned ids come from enumerating the input a second time, so they
    /// match the assigned ids only when the sequence yields the same instances on each pass.
    /// </summary>
    public int[] AddLinkObjects(IEnumerable<DbObjects.TblLinkObjects> linkObjects)
    {
        foreach (var r in linkObjects)
        {
            r.IdlinkObjects = _dalContext.NewId();
            _dalContext.Links.Add(r);
        }

        return linkObjects.Select(l => l.IdlinkObjects).ToArray();
    }

    public void AddLinkObjectsTime(DbObjects.TblLinkObjectsTime linkObjectsTime)
    {
        _dalContext.LinkObjectsTimes.Add(linkObjectsTime);
    }

    public void AddLinkObjectsTime(IEnumerable<DbObjects.TblLinkObjectsTime> linkObjectsTime)
    {
        _dalContext.LinkObjectsTimes.AddRange(linkObjectsTime);
    }

    /// <summary>
    /// As with links, each object gets a new id from NewId and also a new random IdGlobal,
    /// replacing whatever the caller supplied. The returned ids are read by a second pass over the
    /// input.
    /// </summary>
    public int[] AddObjects(IEnumerable<DbObjects.TblObjects> objectInfos)
    {
        foreach (var o in objectInfos)
        {
            o.IdObjects = _dalContext.NewId();
            o.IdGlobal = Guid.NewGuid();
            _dalContext.Objects.Add(o);
        }

        return objectInfos.Select(l => l.IdObjects).ToArray();
    }

    /// <summary>
    /// Upserts by the key Idobject, IdtypeObject, IdobjectAggregate, IdobjectAverage and TimeBegin;
    /// only ValueMetering is overwritten on a match. When the store is empty, the whole batch is
    /// added first, so the loop then finds those same entries and rewrites their values instead of
    /// adding them again.
    /// </summary>
    public string? AddOrUpdateMeterings(IEnumerable<DbObjects.TblMeterings> mm)
    {
        if (_dalContext.Meterings.Count == 0)
        {
            _dalContext.Meterings.AddRange(mm);
        }

        foreach (var m in mm)
        {
            var found = _dalContext.Meterings.FirstOrDefault(me =>
                me.Idobject == m.Idobject && me.IdtypeObject == m.IdtypeObject &&
                me.IdobjectAggregate == m.IdobjectAggregate && me.IdobjectAverage == m.IdobjectAverage &&
                me.TimeBegin == m.TimeBegin);
            if (found is not null)
                found.ValueMetering = m.ValueMetering;
            else
                _dalContext.Meterings.Add(m);
        }

        return string.Empty;
    }

    /// <summary>
    /// Property ids are assigned from NewId, so properties, objects and links all draw their ids
    /// from the same context method.
    /// </summary>
    public int[] AddProperties(IEnumerable<DbObjects.TblProperties> property)
    {
        foreach (var p in property)
        {
            p.IdProperty = _dalContext.NewId();
            _dalContext.Properties.Add(p);
        }

        return property.Select(p => p.IdProperty).ToArray();
    }

    /// <summary>
    /// BeginTransaction, CommitTransaction and CloseSession are no-ops; RollbackTransaction throws,
    /// so writes cannot be undone here.
    /// </summary>
    public void BeginTransaction()
    {
    }

    public void ClearBlobs()
    {
        _dalContext.Blobs.Clear();
    }

    public void ClearLinks()
    {
        _dalContext.Links.Clear();
    }

    public void ClearObjects()
    {
        _dalContext.Objects.Clear();
    }

    public void CloseSession()
    {
    }

    public void CommitTransaction()
    {
    }

    /// <summary>
    /// Soft delete: only TimeDelete is set, and the record stays in Objects. An unknown id is
    /// silently ignored.
    /// </summary>
    public void DeactivateObject(int id, DateTime timeDeleted)
    {
        var found = _dalContext.Objects.FirstOrDefault(o => o.IdObjects == id);
        if (found is not null)
            found.TimeDelete = timeDeleted;
    }

    public void Dispose()
    {
    }

    public void Exec(string query)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// These GetAll methods hand out the context's collections themselves, not copies, so changes
    /// made through them reach the store.
    /// </summary>
    public IEnumerable<DbObjects.TblLinkObjects> GetAllLinks()
    {
        return _dalContext.Links;
    }

    public IEnumerable<DbObjects.TblLinkObjectsTime> GetAllLinksHistory()
    {
        return _dalContext.LinkObjectsTimes;
    }

    public long GetObjectsCount()
    {
        return _dalContext.Objects.Count;
    }

    public IEnumerable<DbObjects.TblObjects> GetAllObjects()
    {
        return _dalContext.Objects;
    }

    public IEnumerable<DbObjects.TblProperties> GetAllProperties()
    {
        return _dalContext.Properties;
    }

    /// <summary>
    /// Yields the default value when no blob has the id.
    /// </summary>
    public DbObjects.TblBlobs GetBlob(int idBlob)
    {
        return _dalContext.Blobs.FirstOrDefault(b => b.IdBlob == idBlob);
    }

    public IEnumerable<DbObjects.TblBlobs> GetBlobs(IEnumerable<int> idBlobs)
    {
        return _dalContext.Blobs.Where(b => idBlobs.Contains(b.IdBlob));
    }

    /// <summary>
    /// Returns only the requested ids that DeactivateObject or the caller has marked with a
    /// TimeDelete.
    /// </summary>
    public IEnumerable<DbObjects.TblObjects> GetDeletedObjects(IEnumerable<int> ids)
    {
        return _dalContext.Objects.Where(o => o.TimeDelete is not null && ids.Contains(o.IdObjects));
    }

    public DbObjects.TblLinkObjects GetLinkByIdLink(int linkId)
    {
        return _dalContext.Links.FirstOrDefault(l => l.IdlinkObjects == linkId);
    }

    public IEnumerable<DbObjects.TblLinkObjects> GetLinks(int fromId, int toId)
    {
        return _dalContext.Links.Where(l => l.IdobjectFrom == fromId && l.IdobjectTo == toId);
    }

    public IEnumerable<DbObjects.TblLinkObjects> GetLinks(int objectId, bool bFromObject)
    {
        // The flag selects the direction: true matches links leaving the object (IdobjectFrom),
        // false matches links arriving at it (IdobjectTo).
        return _dalContext.Links.Where(l => bFromObject ? l.IdobjectFrom == objectId : l.IdobjectTo == objectId);
    }

    public IEnumerable<DbObjects.TblLinkObjects> GetLinksByLinkIds(IEnumerable<int> linkIds)
    {
        return _dalContext.Links.Where(l => linkIds.Contains(l.IdlinkObjects));
    }

    /// <summary>
    /// Link ids with no time entries are absent from the dictionary rather than mapped to an empty
    /// array.
    /// </summary>
    public Dictionary<int, DbObjects.TblLinkObjectsTime[]> GetLinksHistory(IEnumerable<int> links)
    {
        return _dalContext.LinkObjectsTimes
            .Where(l => links.Contains(l.IdLinkObjects))
            .GroupBy(lh => lh.IdLinkObjects)
            .ToDictionary(g => g.Key, g => g.ToArray());
    }

    /// <summary>
    /// Matches on the from or to end chosen by bFromObject. A null or empty relations list means no
    /// type filter. With a filter, links whose IdtypeObjectLink has no value are excluded.
    /// </summary>
    public IEnumerable<DbObjects.TblLinkObjects> GetLinksMany(IEnumerable<int> objectIds, IEnumerable<int> relations,
        bool bFromObject)
    {
        return _dalContext.Links.Where(l =>
        {
            if (!objectIds.Contains(bFromObject ? l.IdobjectFrom : l.IdobjectTo))
                return false;
            if (relations?.Any() ?? false)
                return l.IdtypeObjectLink.HasValue && relations.Contains(l.IdtypeObjectLink.Value);
            return true;
        });
    }

    /// <summary>
    /// Compares value tuples, so a link matches only when both its from and to ids equal a
    /// requested pair.
    /// </summary>
    public IEnumerable<DbObjects.TblLinkObjects> GetLinksMany(
        IEnumerable<(int fromObjectId, int toObjectId)> objectsFromAndToIds)
    {
        return _dalContext.Links.Where(l => objectsFromAndToIds.Contains((l.IdobjectFrom, l.IdobjectTo)));
    }

    public IEnumerable<DbObjects.TblMeteringHole> GetMeteringHoles(DalMeteringHolesFilters filters)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Because this is an iterator, the NotImplementedException for isLast == false is raised only
    /// on first enumeration, not at the call. For each requested channel, at most one metering is
    /// yielded: the one ElementOfMax picks by TimeBegin among that channel's rows, and a channel
    /// with no rows is skipped.
    /// </summary>
    public IEnumerable<DbObjects.TblMeterings> GetLastOrFirstMeterings(DalMeteringsFilters filters, bool isLast)
    {
        if (!isLast)
            throw new NotImplementedException(nameof(GetLastOrFirstMeterings) + " not last");

        var meterings = GetMeterings(filters);
        foreach (var ch in filters.Channels)
        {
            var found = meterings.Where(m => IsEqualChannel(m, ch)).ElementOfMax(m => m.TimeBegin);
            if (found is not null) yield return found;
        }
    }

    /// <summary>
    /// Both time bounds are tested against the metering's TimeEnd and are inclusive; a null bound
    /// is open. Example: with TimeBegin 10:00 and TimeEnd 11:00, a row ending at 10:30 passes even
    /// if it began at 09:00. An empty Channels list matches nothing.
    /// </summary>
    public IEnumerable<DbObjects.TblMeterings> GetMeterings(DalMeteringsFilters filters)
    {
        return _dalContext.Meterings.Where(m =>
        {
            if (filters.Channels.Any(ch => IsEqualChannel(m, ch))
               && (filters.TimeBegin == null || m.TimeEnd >= filters.TimeBegin)
               && (filters.TimeEnd == null || m.TimeEnd <= filters.TimeEnd))
                return true;
            return false;
        });
    }

    /// <summary>
    /// Maps channel fields onto metering columns: Type to IdtypeObject, ValueInterpretation to
    /// IdobjectAggregate, IntervalType to IdobjectAverage.
    /// </summary>
    private static bool IsEqualChannel(DbObjects.TblMeterings m, ChannelInfo ch)
    {
        return ch.IdObject == m.Idobject && ch.Type == m.IdtypeObject &&
               ch.ValueInterpretation == m.IdobjectAggregate && ch.IntervalType == m.IdobjectAverage;
    }

    public long RemoveMeterings(DalMeteringsFilters filters, long maxCount)
    {
        throw new NotImplementedException();
    }

    public IEnumerable<DbObjects.TblObjects> GetObjects(IEnumerable<int> ids)
    {
        return _dalContext.Objects.Where(o => ids.Contains(o.IdObjects));
    }

    public IEnumerable<DbObjects.TblObjects> GetObjects(IEnumerable<Guid> globalIds)
    {
        return _dalContext.Objects.Where(o => globalIds.Contains(o.IdGlobal));
    }

    public IEnumerable<DbObjects.TblObjects> GetObjectsByType(IEnumerable<int> ids)
    {
        return _dalContext.Objects.Where(o => ids.Contains(o.IdTypeObject));
    }

    public IEnumerable<DbObjects.TblProperties> GetProperties(int objectId)
    {
        return _dalContext.Properties.Where(p => p.IdObjectParent == objectId);
    }

    /// <summary>
    /// Unlike the single-object overload, this one materializes the result into an array, so later
    /// changes to Properties do not affect it.
    /// </summary>
    public IReadOnlyList<DbObjects.TblProperties> GetProperties(IEnumerable<int> objectsIds)
    {
        return _dalContext.Properties.Where(p => objectsIds.Contains(p.IdObjectParent)).ToArray();
    }

    public IEnumerable<DbObjects.TblProperties> GetPropertiesByIds(IEnumerable<int> propsIds)
    {
        return _dalContext.Properties.Where(p => propsIds.Contains(p.IdProperty));
    }

    public IEnumerable<DbObjects.TblHistoryChangeProperties> GetPropertiesHistory(IEnumerable<int> propsIds)
    {
        return _dalContext.HistoryChangeProperties.Where(p => propsIds.Contains(p.IdProperty));
    }

    /// <summary>
    /// One entry per matching property, so an owner with several requested properties appears
    /// several times.
    /// </summary>
    public IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds)
    {
        return _dalContext.Properties.Where(p => propertiesIds.Contains(p.IdProperty)).Select(p => p.IdObjectParent)
            .ToArray();
    }

    public DbObjects.TblProperties GetPropertyByType(int objectId, int propertyType)
    {
        return _dalContext.Properties.FirstOrDefault(p =>
            p.IdObjectParent == objectId && p.IdTypeProperty == propertyType);
    }

    /// <summary>
    /// By the code, a root is any object whose id is not the IdobjectTo of a link, with links whose
    /// IdtypeObjectLink is -1 ignored; the link scan is repeated for each object.
    /// </summary>
    public IEnumerable<DbObjects.TblObjects> GetRoots()
    {
        // корневыми считаем такие объекты к которым нет исходящих ссылок
        return _dalContext.Objects.Where(o => !_dalContext.Links
            .Where(l => l.IdtypeObjectLink != -1).Select(l => l.IdobjectTo).Contains(o.IdObjects));
    }

    /// <summary>
    /// An entry is removed when both its TimeStamp and IdProperty match one requested item; the
    /// count of removed entries is returned.
    /// </summary>
    public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what)
    {
        return _dalContext.HistoryChangeProperties.RemoveAll(h =>
            what.FirstOrDefault(w => w.Timestamp == h.TimeStamp && w.Id == h.IdProperty) is not null);
    }

    /// <summary>
    /// Removes the links and then their time history entries, so no LinkObjectsTimes rows for these
    /// ids remain.
    /// </summary>
    public void RemoveLinksForever(IEnumerable<int> linksIds)
    {
        _dalContext.Links.RemoveAll(l => linksIds.Contains(l.IdlinkObjects));
        _dalContext.LinkObjectsTimes.RemoveAll(l => linksIds.Contains(l.IdLinkObjects));
    }

    /// <summary>
    /// A time entry is removed only when both its link id and its TimeInstall match one of the
    /// arguments.
    /// </summary>
    public int RemoveLinkTimes(params LinkObjectTimeArgs[] times)
    {
        return _dalContext.LinkObjectsTimes.RemoveAll(l =>
            times.FirstOrDefault(t => t.LinkId == l.IdLinkObjects && t.TimeInstall == l.TimeInstall) is not null);
    }

    /// <summary>
    /// Matches on the same five-field key that AddOrUpdateMeterings uses; ValueMetering is ignored
    /// when matching.
    /// </summary>
    public int RemoveMeterings(IEnumerable<DbObjects.TblMeterings> meterings)
    {
        return _dalContext.Meterings.RemoveAll(m => meterings.Any(d =>
            d.Idobject == m.Idobject && d.IdtypeObject == m.IdtypeObject &&
            d.IdobjectAggregate == m.IdobjectAggregate && d.IdobjectAverage == m.IdobjectAverage &&
            d.TimeBegin == m.TimeBegin));
    }

    public int UpdateBlobProperties(IReadOnlyList<PropertyBlobUpdate> blobProperties)
    {
        throw new NotImplementedException();
    }

    public void RemoveObjectForever(int id)
    {
        throw new NotImplementedException();
    }

    public void RemoveObjectsForever(IEnumerable<int> ids)
    {
        throw new NotImplementedException();
    }

    public void RemoveProperties(IEnumerable<int> ids)
    {
        throw new NotImplementedException();
    }

    public void ReloadTypes()
    {
    }

    public void RollbackTransaction()
    {
        throw new NotImplementedException();
    }

    public void UninstallLink(int idLink, DateTime timeUninstall)
    {
        throw new NotImplementedException();
    }

    public void UninstallLinks(List<int> linksIds, DateTime uninstallTime)
    {
        throw new NotImplementedException();
    }

    public void UpdateBlob(int idBlob, byte[] value, DateTime timestamp, bool isHist)
    {
        throw new NotImplementedException();
    }

    public void UpdateLinkHistory(LinkObjectUpdateArgs linkObjectUpdateArgs)
    {
        throw new NotImplementedException();
    }

    public void UpdateObject(int idObject, string newName)
    {
        throw new NotImplementedException();
    }

    public int UpdateProperties(IEnumerable<DbObjects.TblProperties> properties)
    {
        throw new NotImplementedException();
    }

    public void UpdateProperty(int objectId, int idTypeProperty, object value, int quality, DateTime timestamp)
    {
        throw new NotImplementedException();
    }

    public void UpdatePropertyHistory(int propertyId, DateTimeOffset timestamp, object newValue, int newQuality,
        DateTimeOffset newTimestamp)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Each distinct (object, measure type) pair found in Meterings yields one result, however many
    /// metering rows share it.
    /// </summary>
    public IEnumerable<DbObjects.TblObjectMeasureType> GetObjectsMeasureTypes(IEnumerable<int> objectsIds)
    {
        var data =
            _dalContext.Meterings.Where(m => objectsIds.Contains(m.Idobject)).Select(m => (m.Idobject, m.IdtypeObject))
                .Distinct();
        return data.Select(d => new DbObjects.TblObjectMeasureType(d.Idobject, d.IdtypeObject));
    }


    public void FillDicTables(ISpaceDictionary dictionary)
    {
    }

    public TimeSpan ThreadLocalInProcessingTime => throw new NotImplementedException();

    public TimeSpan ThreadLocalInSqlTime => throw new NotImplementedException();

    /// <summary>
    /// Identifies this implementation as the in-memory provider.
    /// </summary>
    public EProvider Provider => EProvider.Memory;
}
