/*
 * Keeps one shared instance per id for space objects, links and properties in thread-safe
 * dictionaries, plus a second index of objects by global id. The AddOrGet overloads register new
 * instances or hand back the ones already stored, so callers end up holding the instances in the
 * cache. Delete drops an entry and flags the removed instance with IsZombi. Clear empties all four
 * maps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space
{
    internal class Cache<O, P, L> : ICache<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        private readonly ConcurrentDictionary<int, O> _objects;
        /// <summary>
        /// Holds the same instances as _objects. Only AddOrGet(O), Delete(O) and Clear change it.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, O> _objectsByGuid;

        private readonly ConcurrentDictionary<int, L> _links;
        private readonly ConcurrentDictionary<int, P> _properties;

        public Cache()
        {
            _objects = new ConcurrentDictionary<int, O>();
            _objectsByGuid = new ConcurrentDictionary<Guid, O>();

            _links = new ConcurrentDictionary<int,L>();
            _properties = new ConcurrentDictionary<int, P>();
        }

        /// <summary>
        /// Swaps each element of the caller's array for the cached instance, so afterwards the
        /// array holds shared instances. Null elements stay null.
        /// </summary>
        public void AddOrGet(O[] objects)
        {
            for (var i = 0; i < objects.Length; i++)
            {
                objects[i] = AddOrGet(objects[i]);
            }
        }

        public O AddOrGet(O @object)
        {
            if (@object == null)
            {
                return null;
            }

            // GetOrAdd keeps the first instance stored under an id. If id 5 is already cached, the
            // passed object is dropped and the cached one is returned.
            var newObject = _objects.GetOrAdd(@object.Id, @object);

            // Indexes the returned instance rather than the argument. TryAdd leaves an existing
            // entry for that global id untouched.
            _objectsByGuid.TryAdd(newObject.GlobalId, newObject);

            return newObject;
        }

        public void AddOrGet(P[] properties)
        {
            for (var i = 0; i < properties.Length; i++)
            {
                properties[i] = AddOrGet(properties[i]);
            }
        }

        public void Delete(O @object)
        {
            // Only the instance actually taken out of the map is flagged. The argument is flagged
            // only if it was the cached instance.
            if (_objects.TryRemove(@object.Id, out var removedObject))
            {
                removedObject.IsZombi = true;
            }
            // The global id entry is removed even when the id was not found in _objects.
            _objectsByGuid.TryRemove(@object.GlobalId, out var _);
        }

        public P AddOrGet(P property)
        {
            return _properties.GetOrAdd(property.Id, property);
        }

        public void Delete(L link)
        {
            if (_links.TryRemove(link.Id, out var removedLink))
            {
                removedLink.IsZombi = true;
            }
        }

        public void Delete(P property)
        {
            if (_properties.TryRemove(property.Id, out var removedProperty))
            {
                removedProperty.IsZombi = true;
            }
        }

        public O GetObject(int objectId)
        {
            if (_objects.TryGetValue(objectId, out var @object))
            {
                return @object;
            }

            return null;
        }

        public O GetObject(Guid globalId)
        {
            if (_objectsByGuid.TryGetValue(globalId, out var @object))
            {
                return @object;
            }

            return null;
        }

        public L GetLink(int linkId)
        {
            if (_links.TryGetValue(linkId, out var link))
            {
                return link;
            }

            return null;
        }

        public P GetProperty(int propertyId)
        {
            _properties.TryGetValue(propertyId, out var property);
            return property;
        }

        public IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType)
        {
            // Walks every cached property on each call and returns a snapshot array.
            return _properties.Values.Where(p => p.Definition.Type == propertyType).ToArray();
        }

        public void AddOrGet(L[] links)
        {
            for (var i = 0; i < links.Length; i++)
            {
                links[i] = AddOrGet(links[i]);
            }
        }

        public L AddOrGet(L link)
        {
            return _links.GetOrAdd(link.Id, link);
        }

        public void Clear()
        {
            _objects.Clear();
            _objectsByGuid.Clear();
            _links.Clear();
            _properties.Clear();
        }
    }
}
