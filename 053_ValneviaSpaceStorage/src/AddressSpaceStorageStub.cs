using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage;

#if COMMON
public
#endif
class AddressSpaceStorageStub : ISpaceStorage, IReadOnlySpaceStorage
{
    private readonly List<ObjectInfo> _objects;
    private volatile int _newObjectId;
    
    private readonly List<LinkObjectFullInfo> _links;
    private readonly List<ObjectProperty> _properties;
    private volatile int _newLinkId;
    private volatile int _newPropertyId;
    private readonly List<PropertyHistory> _propertiesHistory;
    private readonly object _guard = new();
    
    public AddressSpaceStorageStub()
    {
        _objects = new List<ObjectInfo>();
        _links = new List<LinkObjectFullInfo>();
        _properties = new List<ObjectProperty>();
        _propertiesHistory = new List<PropertyHistory>();
    }

    public void CreateAddressSpace() { }

    public void Clear() { }

    public IEnumerable<ObjectInfo> RootObjects()
    {
        return _objects.Where(o => _links.Any(l => l.ToId == o.Id && l.FromId == -1));
    }

    public IEnumerable<LinkObjectInfo> GetLinks(int fromObjectId)
    {
        return _links.Where(l => l.FromId == fromObjectId);
    }

    public IEnumerable<ObjectInfo> GetObjects(IEnumerable<int> ids)
    {
        return _objects.Where(o => ids.Contains(o.Id));
    }

    public IEnumerable<ObjectInfo> GetAliveObjectsByTypes(IEnumerable<int> ids)
    {
        var hash = new HashSet<int>(ids);
        return _objects.Where(o => hash.Contains(o.DefinitionId));
    }

    public IEnumerable<ObjectInfo> GetObjectsByTypes(IEnumerable<int> ids)
    {
        var hash = new HashSet<int>(ids);
        return _objects.Where(o => hash.Contains(o.DefinitionId));
    }

    public IEnumerable<ObjectProperty> GetProperties(int objectId)
    {
        return _properties.Where(p => p.OwnerId == objectId);
    }

    public IEnumerable<PropertyHistory> GetPropertiesHistory(IEnumerable<int> propIds)
    {
        return _propertiesHistory.Where(p => propIds.Contains(p.Id))
            .OrderByDescending(p => p.Timestamp);
    }

    public IEnumerable<PropertyBase> GetPropertiesValues(IEnumerable<int> propsIds, bool getHistory)
    {
        return _properties;
    }

    public TimeSpan ThreadLocalInProcessingTime { get; }

    public TimeSpan ThreadLocalInSqlTime { get; }

    public void AddObjects(IEnumerable<AddObjectArgs> objects)
    {
        foreach (var o in objects)
        {
            o.OutId = GetNewObjectId();
            if (o.GlobalId == Guid.Empty)
                o.GlobalId = Guid.NewGuid();
                
            o.OutLinkId = GetNewLinkId();
            _objects.Add(new ObjectInfo(o.OutId, o.GlobalId, o.DefinitionId, o.Name));
            _links.Add(new LinkObjectFullInfo(o.OutLinkId, o.ParentId, o.OutId, o.LinkArgs.Relation, o.LinkArgs.Coef, o.LinkArgs.TimeInstall, null));
            
            if (o.Properties is not null)
            {
                foreach (var p in o.Properties)
                {
                    p.OutId = GetNewPropertyId();
                    _properties.Add(new ObjectProperty(p.OutId, o.OutId, p.PropertyDefinitionId, p.Value, p.Quality, p.Timestamp));
                }   
            }
        }
    }

    public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what)
    {
        var removedItemsCount = 0;
        
        foreach (var i in what)
            removedItemsCount += _propertiesHistory.RemoveAll(h => h.Id == i.Id && i.Timestamp == h.Timestamp);

        return removedItemsCount;
    }

    public void LinkObjects(IEnumerable<LinkObjectAddArgs> links)
    {
        foreach (var l in links)
        {
            l.OutId = GetNewLinkId();
            _links.Add(new LinkObjectFullInfo(l.OutId, l.FromId, l.ToId, l.Relation, l.Coef, l.TimeInstall, null));
        }
    }

    public void LinkObjects(IEnumerable<LinkObjectFullAddArgs> links)
    {
        foreach (var l in links)
        {
            l.OutId = GetNewLinkId();
            _links.Add(new LinkObjectFullInfo(l.OutId, l.FromId, l.ToId, l.Relation, l.Coef, l.TimeInstall, l.TimeUninstall.UtcDateTime));
        }
    }

    public int RemoveLinkTimes(params LinkObjectTimeArgs[] links)
    {
        return links.Length;
    }

    public void UninstallLinks(IEnumerable<LinkObjectRemoveArgs> links)
    {
    }

    public void RemoveLinksForever(IEnumerable<int> links)
    {
        var objectsWithNoLinks = new HashSet<int>();
        foreach (var l in _links.Where(l => links.Contains(l.LinkId)).ToArray())
        {
            objectsWithNoLinks.Add(l.ToId);
            _links.Remove(l);
        }

        foreach (var o in objectsWithNoLinks)
            if (!GetLinksTo(o).Any())
                RemoveObjectsForever(new[] {o});
    }

    public void UpdateLinksHistory(IEnumerable<LinkObjectUpdateArgs> links)
    {
    }

    public void DeactivateObjects(IEnumerable<RemoveObjectArgs> ids)
    {
    }

    public void UpdateObjects(IEnumerable<UpdateObjectArgs> objects)
    {
        foreach (var upd in objects)
        {
            var o = _objects.FirstOrDefault(obj => obj.Id == upd.Id);
            if (o is not null)
                o.Name = upd.NewName;
        }
    }

    public void UpdateProperties(IEnumerable<UpdatePropertyArgs> properties)
    {
    }

    public void UpdatePropertiesHistory(IEnumerable<UpdatePropertyHistoryArgs> updates)
    {
        foreach (var u in updates)
        {
            var p = _propertiesHistory.FirstOrDefault(h => h.Id == u.Id && u.Timestamp == h.Timestamp);
            if (p is null)
                throw new Exception($"Не найдена запись истории свойств {u.Id} {u.Timestamp}");

            p.Value = u.NewValue;
            p.Quality = u.TypedNewQuality;
            p.Timestamp = u.NewTimestamp;
        }
    }

    public void RemoveProperties(IEnumerable<int> ids)
    {
        _properties.RemoveAll(p => ids.Contains(p.Id));
    }

    public void RemoveObjectsForever(IEnumerable<int> ids)
    {
        _objects.RemoveAll(o => ids.Contains(o.Id));

        var linksFor = GetLinks(ids, null).ToList();
            
        _links.RemoveAll(l => ids.Contains(l.FromId) ||ids.Contains( l.ToId));

        var orphans = linksFor
            .Where(l => !GetLinksTo(l.ToId).Any())
            .Select(l => l.ToId)
            .Distinct()
            .ToList();

        if (orphans.Any())
            RemoveObjectsForever(orphans);
            
        _properties.RemoveAll(p => ids.Contains(p.OwnerId));
    }

    public void AddProperties(IEnumerable<AddPropertyArgs> properties)
    {
        foreach (var p in properties)
        {
            p.OutId = GetNewPropertyId();
            _properties.Add(new ObjectProperty(p.OutId, p.ParentId, p.PropertyDefinitionId, p.Value, p.Quality, p.Timestamp));
        }
    }

    public void AddHistoryProperty(IEnumerable<PropertyHistory> updates)
    {
        _propertiesHistory.AddRange(updates);
    }

    public IEnumerable<PropertyHistory> GetObjectPropertiesHistory(int objectId)
    {
        var allProps = new HashSet<int>(_properties.Where(p => p.OwnerId == objectId).Select(p => p.Id));
        return _propertiesHistory.Where(h => allProps.Contains(h.Id))
            .OrderByDescending(p => p.Timestamp);
    }

    public IEnumerable<LinkObjectFullInfo> GetLinks(IEnumerable<int> fromObjectIds, IEnumerable<Relation>? relations)
    {
        return _links.Where(l => fromObjectIds.Any(id => l.FromId == id));
    }

    public IReadOnlyList<ObjectProperty> GetProperties(IEnumerable<int> objectsIds)
    {
        return _properties.Where(p => objectsIds.Contains(p.OwnerId))
            .ToArray();
    }

    public IEnumerable<LinkObjectInfo> GetLinksTo(int toObjectId)
    {
        return ReverseFromAndTo(_links.Where(l => l.ToId == toObjectId));
    }

    private IEnumerable<LinkObjectInfo> ReverseFromAndTo(IEnumerable<LinkObjectFullInfo> ll)
    {
        return ll.Select(l =>
            {
                var t = l.ToId;
                var f = l.FromId;
                return new LinkObjectFullInfo(l.LinkId, t, f, l.Relation, l.Coef, l.TimeInstall, l.TimeUninstall);
            }
        );
    }
        
    public IEnumerable<LinkObjectFullInfo> GetLinksTo(IEnumerable<int> toObjectIds, IEnumerable<Relation>? relations)
    {
        foreach (var l in toObjectIds.SelectMany(GetLinksTo))
            yield return (LinkObjectFullInfo)l;
    }

    public IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds)
    {
        var poids = new HashSet<int>();
        foreach (var p in _properties.Where(p => propertiesIds.Contains(p.Id)).ToArray())
            poids.Add(p.OwnerId);

        return poids.ToArray();
    }

    private int GetNewObjectId() => Interlocked.Increment(ref _newObjectId);

    private int GetNewLinkId() => Interlocked.Increment(ref _newLinkId);

    private int GetNewPropertyId() => Interlocked.Increment(ref _newPropertyId);

    public IReadOnlyList<ObjectInfo> GetObjects(IEnumerable<Guid> globalIds) => _objects.Where(o => globalIds.Contains(o.GlobalId)).ToArray();

    public IEnumerable<LinkObjectFullInfo> GetAllLinks() => _links;

    public IReadOnlyList<ObjectInfo> GetAllObjects() => _objects;

    public IReadOnlyList<ObjectProperty> GetAllProperties() => _properties;

    public IEnumerable<LinkObjectFullInfo> GetLinksByLinksIds(IEnumerable<int> linksIds) => _links.Where(l => linksIds.Contains(l.LinkId));

    public long GetObjectsCount() => _objects.Count;
}
