/*
 * Declares storage operations on TblObjects rows: counting, reading roots, all objects, by ids, by
 * type or among deleted ones, adding objects and links, deactivating, removing for good and
 * renaming.
 */
using System;
using System.Collections.Generic;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage.DAL;

public interface IDalObjects
{
    void ClearObjects();

    long GetObjectsCount();

    IEnumerable<TblObjects> GetRoots();

    IEnumerable<TblObjects> GetObjects(IEnumerable<int> ids);

    IEnumerable<TblObjects> GetAllObjects();

    /// <summary>
    /// This overload differs only by element type, so a Guid collection binds here and an int
    /// collection binds to GetObjects(IEnumerable&lt;int&gt;).
    /// </summary>
    IEnumerable<TblObjects> GetObjects(IEnumerable<Guid> globalIds);

    IEnumerable<TblObjects> GetObjectsByType(IEnumerable<int> ids);

    IEnumerable<TblObjects> GetDeletedObjects(IEnumerable<int> ids);

    int[] AddObjects(IEnumerable<TblObjects> objectInfos);

    int[] AddLinkObjects(IEnumerable<TblLinkObjects> linkObjects);

    void DeactivateObject(int id, DateTime timeDeleted);

    void RemoveObjectForever(int id);

    void RemoveObjectsForever(IEnumerable<int> ids);

    void UpdateObject(int idObject, string newName);
}
