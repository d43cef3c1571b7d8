/*
 * Read side of an address space. It looks up objects, links and properties by id, global id or
 * type, and it loads objects with their properties and links into the space. It carries every
 * event inherited from IAddressSpaceEvents and exposes the roots, a dictionary and a
 * garbage-cleaning switch.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Data.Space
{
    public interface IReadOnlyAddressSpace<O, P, L> :
        IAddressSpaceEvents<O, P, L>
        where O : class, IReadOnlyObject
        where P : class, IReadOnlyProperty
        where L : class, IReadOnlyLink
    {
        int LoadProperties(IEnumerable<O> objects);
        O GetObjectById(int id);
        IReadOnlyList<O> GetObjectsByIds(IEnumerable<int> ids);
        IReadOnlyList<O> GetObjectsByGlobalIds(params Guid[] ids);
        IReadOnlyList<O> GetObjectsByTypes(IEnumerable<ObjectConsts> types);
        IReadOnlyList<O> GetObjectsByType(ObjectConsts type);
        IReadOnlyList<L> GetLinksByIds(IEnumerable<int> ids);
        IReadOnlyList<P> GetPropertiesByIds(IEnumerable<int> ids);
        IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType);
        /// <summary>
        /// By default this loads everything in LoadMode.All, walks down with no depth limit
        /// (int.MaxValue) and goes only one level up.
        /// </summary>
        int LoadRecursive(IEnumerable<O> startObjects, LoadMode mode = LoadMode.All, int loadDownDepth = int.MaxValue, int loadUpDepth = 1);
        int LoadAllSpace();
        long GetObjectsCount();
        IReadOnlyList<O> Roots { get; }
        ISpaceDictionary Dictionary { get; }
        bool AutoCleanGarbage { get; set; }
    }
}
