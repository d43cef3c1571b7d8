using Valnevia.Services.Space.StorageLite.Model;
using Valnevia.Space.Storage;
using Microsoft.Data.Sqlite;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Services.Space.StorageLite
{
  /// <summary> Методы уровня сохранения информации в БД </summary>
  internal static class DbCrud
  {
    /// <summary> Id Корня БД </summary>
    public const int RootObjectId = -1;

    /// <summary>
    /// Appended to an INSERT so one ExecuteScalar both inserts the row and returns its new rowid;
    /// the insert text must therefore end with its own statement terminator.
    /// </summary>
    public const string SelectLastRowId = "SELECT last_insert_rowid()";

    /// <summary>
    /// Создает объект в контексте БД
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="dbObject"></param>
    /// <returns></returns>
    public static int InsertDbObject(SqliteConnection connection, DbObject dbObject)
    {
      using (var command = DbObjectHelper.CreateInsertCommand(dbObject, connection))
      {
        // Without this suffix ExecuteScalar would yield no id for the new row.
        command.CommandText += SelectLastRowId;

        // SQLite rowids are 64-bit, so the value is read as long first and narrowed afterwards.
        var id = Convert.ToInt64(command.ExecuteScalar());

        return CastLongToIntAndThrowIfOverflow(id, "Объект");
      }
    }

    /// <summary>
    /// Создает объекты в контексте БД
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="dbObject"></param>
    public static void InsertDbObjectByCommandWithParams(SqliteConnection connection, IEnumerable<DbObject> dbObject)
    {
      // One prepared command is reused for every object; only its parameter values change between
      // rows.
      using (var command = DbObjectHelper.CreateInsertCommandWithParameters(connection))
      {
        foreach (var @object in dbObject)
        {
          DbObjectHelper.ApplyInsertParams(command, @object);
          // The rowid is kept as a long here, with no int overflow check, unlike the other insert
          // paths.
          @object.RowId = Convert.ToInt64(command.ExecuteScalar());
        }
      }
    }

    /// <summary>
    /// Создает объекты
    /// </summary>
    /// <param name="connection"></param>
    public static IReadOnlyList<int> InsertDbObjects(SqliteConnection connection, IEnumerable<DbObject> objects)
    {
      // Ids come back in the same order as the input sequence, one per object.
      var created = new List<int>();

      foreach (var o in objects)
      {
        created.Add(InsertDbObject(connection, o));
      }

      return created;
    }

    /// <summary> Устанавливает в БД родителя для объектов </summary>
    /// <param name="connection"></param>
    /// <param name="objects"></param>
    public static void UpdateObjects(SqliteConnection connection, IEnumerable<UpdateObjectArgs> objects)
    {
      // One UPDATE per item; an empty sequence does nothing.
      foreach (var o in objects)
      {
        using var command = DbObjectHelper.CreateUpdateObjectCommand(connection, o);
        command.ExecuteNonQuery();
      }
    }

    /// <summary> Создает свойства в БД </summary>
    /// <param name="connection"></param>
    /// <param name="dbProperties"></param>
    public static IReadOnlyList<int> InsertProperties(SqliteConnection connection, IEnumerable<DbProperty> dbProperties)
    {
      var created = new List<int>();

      foreach (var property in dbProperties)
      {
        using var command = DbPropertyHelper.CreateInsertCommand(property, connection);
        command.CommandText += SelectLastRowId;

        var id = Convert.ToInt64(command.ExecuteScalar());
        // The ids match the order of the input properties.
        created.Add(CastLongToIntAndThrowIfOverflow(id, "Cвойство"));
      }

      return created;
    }

    public static void InsertPropertiesByCommandWithParams(SqliteConnection connection, IEnumerable<DbProperty> dbProperties)
    {
      using (var command = DbPropertyHelper.CreateInsertCommandWithParams(connection))
      {
        foreach (var @object in dbProperties)
        {
          DbPropertyHelper.ApplyParams(command, @object);
          var id = Convert.ToInt64(command.ExecuteScalar());
          // The new id is written back onto the passed-in property so callers can use it
          // afterwards.
          @object.RowId = CastLongToIntAndThrowIfOverflow(id, "Cвойство");
        }
      }
    }

    /// <summary> Обновляет свойства в БД </summary>
    /// <param name="connection"></param>
    /// <param name="propertiesForUpdate"></param>
    public static void UpdateProperties(SqliteConnection connection, IEnumerable<DbProperty> propertiesForUpdate)
    {
      foreach (var dbProperty in propertiesForUpdate)
      {
        using var command = DbPropertyHelper.CreateUpdateCommand(dbProperty, connection);
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Создает связь в контексте БД
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="dbLink"></param>
    /// <returns></returns>
    public static int InsertLink(SqliteConnection connection, DbLink dbLink)
    {
      // A link that already exists is not inserted again; its existing id is returned instead, so
      // repeated calls with the same link give the same id.
      if (TryGetLinkId(connection, dbLink, out var linkId))
        return linkId;

      using (var command = DbLinkHelper.CreateInsertCommand(dbLink, connection))
      {
        command.CommandText += SelectLastRowId;

        var id = Convert.ToInt64(command.ExecuteScalar());

        return CastLongToIntAndThrowIfOverflow(id, "Связь");
      }
    }

    /// <summary>
    /// Создает связи в контексте БД
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="dbLinks"></param>
    public static void InsertLinksByCommandWithParams(SqliteConnection connection, IEnumerable<DbLink> dbLinks)
    {
      using (var command = DbLinkHelper.CreateInsertCommandWithParams(connection))
      {
        foreach (var link in dbLinks)
        {
          DbLinkHelper.ApplyInsertParams(command, link);
          var linkId = Convert.ToInt64(command.ExecuteScalar());
          // The id is written back onto each link object. Unlike InsertLink, no check for an
          // existing link is made, so duplicates can be inserted here.
          link.Id = CastLongToIntAndThrowIfOverflow(linkId, "Связь");
        }
      }
    }

    /// <summary>
    /// Получает объекты из БД по контексту запроса
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="objectsIds"></param>
    /// <returns></returns>
    public static IReadOnlyList<DbObject> GetObjects(SqliteConnection connection, IEnumerable<int> objectsIds)
    {
      using (var dbContext = DbObjectHelper.CreateSelectCommand(connection, objectsIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbObjectHelper.ParseSelectCommand(dbResult);
    }

    /// <summary>
    /// Получает объекты из БД по контексту запроса и типам объектов
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="typeIds"></param>
    /// <returns></returns>
    public static IReadOnlyList<DbObject> GetObjectsByTypes(SqliteConnection connection, IEnumerable<int> typeIds)
    {
      using (var dbContext = DbObjectHelper.CreateSelectByTypesCommand(connection, typeIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbObjectHelper.ParseSelectCommand(dbResult);
    }

    /// <summary>
    /// Children are found through links whose source is the parent: the link targets are loaded as
    /// objects. With no such links, GetObjects is called with an empty sequence.
    /// </summary>
    public static IReadOnlyList<DbObject> GetObjectsWhoParentIs(SqliteConnection connection, int objectParentId)
    {
      var parentLinks = GetLinks(connection, objectParentId, true);
      // The cast to int assumes link targets fit in int.
      return GetObjects(connection, parentLinks.Select(l => (int)l.To));
    }

    /// <summary>
    /// Пытаемся получить id связи по контексту запроса
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="dbLink"></param>
    /// <param name="linkId"></param>
    /// <returns></returns>
    public static bool TryGetLinkId(SqliteConnection connection, DbLink dbLink, out int linkId)
    {
      var r = GetLinkId(connection, dbLink);
      // The out value is -1 when no link is found; only the return value is reliable.
      linkId = r ?? -1;
      return r != null;
    }

    private static int? GetLinkId(SqliteConnection connection, DbLink dbLink)
    {
      using (var context = DbLinkHelper.CreateSelectCommand(dbLink, connection))
      using (var dbResult = context.ExecuteReader())
      {
        var r = DbLinkHelper.ParseSelectCommandResult(dbResult);
        // Only the first matching row is used if several links match.
        if (r.Count == 0)
          return default;

        return (int)r[0].Id;
      }
    }

    /// <summary>
    /// Получает связи из БД по контексту запроса
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="objectsIds"></param>
    /// <param name="isFrom"></param>
    /// <returns></returns>
    public static IReadOnlyList<DbLink> GetLinks(SqliteConnection connection, IEnumerable<int> objectsIds, bool isFrom)
    {
      using (var dbContext = DbLinkHelper.CreateSelectCommand(connection, isFrom, objectsIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbLinkHelper.ParseSelectCommandResult(dbResult);
    }

    /// <inheritdoc cref="GetLinks(SqliteConnection, IEnumerable{int}, bool)"/>
    public static IReadOnlyList<DbLink> GetLinks(SqliteConnection connection, int objectId, bool isFromObject)
    {
      return GetLinks(connection, new[] { objectId }, isFromObject);
    }

    /// <summary> Получить связь по идентификатору </summary>
    /// <param name="linksIds">Идентификаторы связей</param>
    public static IReadOnlyList<DbLink> GetLinksByLinkIds(SqliteConnection connection, IEnumerable<int> linksIds)
    {
      using (var dbContext = DbLinkHelper.CreateSelectByLinkIdCommand(connection, linksIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbLinkHelper.ParseSelectCommandResult(dbResult);
    }

    /// <summary> Получает свойства задействованных объектов. Если объекты не заданы, то выгружает все свойства всех объектов</summary>
    /// <param name="connection"></param>
    /// <param name="objectsIds"></param>
    public static IReadOnlyList<DbProperty> GetProperties(SqliteConnection connection, IEnumerable<int> objectsIds)
    {
      using (var dbContext = DbPropertyHelper.CreateSelectCommand(connection, objectsIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbPropertyHelper.ParseSelectCommand(dbResult);
    }

    /// <inheritdoc cref="GetProperties(SqliteConnection, IEnumerable{int})"/>
    public static IReadOnlyList<DbProperty> GetProperties(SqliteConnection connection, int objectId)
    {
      return GetProperties(connection, new[] { objectId });
    }

    public static IReadOnlyList<DbProperty> GetPropertiesByPropertyId(SqliteConnection connection, IEnumerable<int> propertiesIds)
    {
      using (var dbContext = DbPropertyHelper.CreateSelectByPropertyIdCommand(connection, propertiesIds))
      using (var dbResult = dbContext.ExecuteReader())
        return DbPropertyHelper.ParseSelectCommand(dbResult);
    }

    /// <summary>
    /// Удаление всех свойств, принадлежащих заданным объектам
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="ownerObjectsIds"></param>
    public static void RemovePropertiesByOwnerId(SqliteConnection connection, IEnumerable<int> ownerObjectsIds)
    {
      // The early return keeps a DELETE with an empty id list from being built; the same guard is
      // used in the other Remove methods. The sequence may be enumerated twice.
      if (!ownerObjectsIds.Any())
      {
        return;
      }

      using var command = DbPropertyHelper.CreateDeleteByOwnerIdCommand(connection, ownerObjectsIds);
      command.ExecuteNonQuery();
    }

    public static void RemovePropertiesByPropertyId(SqliteConnection connection, IEnumerable<int> propertyIds)
    {
      if (!propertyIds.Any())
      {
        return;
      }

      using var command = DbPropertyHelper.CreateDeleteByPropertyIdsCommand(connection, propertyIds);
      command.ExecuteNonQuery();
    }

    /// <summary>
    /// Удаляет связи из контекста БД
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="linksIds"></param>
    public static void RemoveLinks(SqliteConnection connection, IEnumerable<int> linksIds)
    {
      if (!linksIds.Any())
      {
        return;
      }

      using var command = DbLinkHelper.CreateDeleteCommand(connection, linksIds);
      command.ExecuteNonQuery();
    }

    /// <summary>
    /// Удаляет объекты из контекста БД по их id
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="objectsIds"></param>
    public static void RemoveObjects(SqliteConnection connection, IEnumerable<int> objectsIds)
    {
      if (!objectsIds.Any())
      {
        return;
      }

      using var command = DbObjectHelper.CreateDeleteCommand(connection, objectsIds);
      command.ExecuteNonQuery();
    }

    /// <summary>
    /// Collects into objects the given ids and all their descendants through outgoing links.
    /// Deepest levels are added first, then each level's own ids, so for root 1 with child 2 and
    /// grandchild 3 the list becomes [3, 2, 1]. Nothing is deduplicated, and a cycle of links never
    /// ends the recursion.
    /// </summary>
    public static void ObtainAllSubObjectsRecursively(SqliteConnection connection, IEnumerable<int> objectIds, List<int> objects)
    {
      // Every call runs one query for the whole current level.
      var subObjects = GetLinks(connection, objectIds, true);

      if (subObjects.Count != 0)
      {
        ObtainAllSubObjectsRecursively(connection, subObjects.Select(l => (int)l.To), objects);
      }

      objects.AddRange(objectIds);
    }

    private static int CastLongToIntAndThrowIfOverflow(long id, string ownerName) 
    {
      // Only the upper bound is checked; ids from SQLite rowids are not expected to be negative.
      if (id > int.MaxValue) 
      {
        throw new OverflowException($"ID={id} элемента '{ownerName}' вышло за пределы int");
      }

      return (int)id;
    }
  }
}
