/*
 * Stores an object graph through a data-access layer (dal) taken from a factory. Objects are
 * joined by typed links, and each link's install and uninstall times sit in separate time rows.
 * Properties hang off objects, and blob-typed property values live in a separate blob table. Each
 * public call opens its own dal, and writes that must be atomic go through DoInTransaction, which
 * begins, commits or rolls back on that one dal. Link reads load link rows and then their time
 * rows, and give one result per time row. Removal either closes links and flags objects
 * (deactivation) or deletes them for good, cascading to children with no other parent, while
 * property reads record per-thread timings.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Extentions;
using Valnevia.Space.Storage.DAL;
using static Valnevia.Space.Storage.DAL.DbObjects;
using Valnevia.Utils.Extensions;
using Valnevia.Utils.Threads;

namespace Valnevia.Space.Storage.BLL;

/// <summary>
/// Хранилище адресного пространства в DB
/// </summary>
public class DbAddressSpaceStorage : ISpaceStorage, IReadOnlySpaceStorage
{
    /// <summary>
    /// Scripts run by CreateAddressSpace; the setter below stores an empty array in place of null.
    /// </summary>
    private string[] _createAddressSpaceScripts;
    /// <summary>
    /// Shared empty array, returned when there are no links to add or no child ids to report.
    /// </summary>
    private static readonly int[] _noIds = new int[0];
    private readonly IDalFactory _dalFactory;
    private readonly ILogger<DbAddressSpaceStorage> _logger;

    /// <summary>
    /// Per-thread processing time of the last property read: time spent in this class plus the
    /// dal's own reported processing time.
    /// </summary>
    private readonly ThreadLocal<TimeSpan> _inProcessingTime;
    /// <summary>
    /// One stopwatch per thread, created on first use, so concurrent callers never restart each
    /// other's measurement.
    /// </summary>
    private readonly ThreadLocal<Stopwatch> _inProcessingStopwatch;
    /// <summary>
    /// Per-thread SQL time, replaced by the dal's latest reported value on each fetch rather than
    /// summed.
    /// </summary>
    private readonly ThreadLocal<TimeSpan> _inSqlTime;

    /// <summary>
    ///  Хранилище адресного пространства в DB
    /// </summary>
    /// <param name="dalFactory"></param>
    /// <param name="logger"></param>
    public DbAddressSpaceStorage(IDalFactory dalFactory, ILogger<DbAddressSpaceStorage> logger)
    {
        _dalFactory = dalFactory;
        _logger = logger;
        _inProcessingTime = new ThreadLocal<TimeSpan>();
        _inProcessingStopwatch = new ThreadLocal<Stopwatch>(() => new Stopwatch());
        _inSqlTime = new ThreadLocal<TimeSpan>();
    }

    /// <summary>
    /// Открывает хранилище
    /// </summary>
    public void Open()
    {
    }

    /// <summary>
    /// Закрывает хранилище
    /// </summary>
    public void Close()
    {
    }

    /// <summary>
    /// Создает адресное пространство
    /// </summary>
    public void CreateAddressSpace()
    {
        // An unset script list and an empty one are rejected alike; a null assigned through the
        // setter arrives here as empty.
        if (CreateAddressSpaceScripts == null || CreateAddressSpaceScripts.Length == 0)
        {
            throw new AssException("CreateAddressSpaceScript is null");
        }

        // The database is probed and created if needed before any script runs, so the scripts have
        // a target.
        CreateDatabaseIfNotExists();

        foreach (var script in _createAddressSpaceScripts)
        {
            // Each script gets its own dal, disposed at the end of its iteration; a provider other
            // than the two handled below runs nothing.
            using var dal = OpenDal();
            switch (dal.Provider)
            {
                case EProvider.Sql:
                    CreateAddressSpaceInSqlStep(script, dal);
                    break;
                case EProvider.PostgreSql:
                    CreateAddressSpaceInPsqlStep(script, dal);
                    break;
            }
        }
    }

    private void CreateDatabaseIfNotExists()
    {
        // Any successful query for roots counts as proof that the database exists, and the method
        // returns early.
        try //проверяем
        {
            using var dal = OpenDal();
            dal.GetRoots();
            return;
        }
        catch //если не получилось, то создаем
        {
        }

        try
        {
            // Errors from creation are swallowed, so CreateAddressSpace goes on to run its scripts
            // either way.
            _dalFactory.CreateDatabase();
        }
        catch
        {
            //да и фиг с ним. Может exec скрипты будут даже если БД было или если не MSSql.
        }
    }

    /// <summary>
    ///  Очищает всю структуру
    /// </summary>
    public void Clear()
    {
        // Links, objects and blobs are cleared in that order, each in its own try, so a failure in
        // one step does not stop the next.
        using var dal = OpenDal();
        try
        {
            dal.ClearLinks();
        }
        catch (Exception)
        {
            // ignored
        }

        try
        {
            dal.ClearObjects();
        }
        catch (Exception)
        {
            // ignored
        }

        try
        {
            dal.ClearBlobs();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Получает корневые объекты
    /// </summary>
    /// <returns></returns>
    public IEnumerable<ObjectInfo> RootObjects()
    {
        IEnumerable<TblObjects> roots;
        using (var dal = OpenDal())
        {
            // The rows are read while the dal is open; the mapping below is materialized with
            // ToArray, and a null IsDelete is reported as not deleted.
            roots = dal.GetRoots();
        }

        return roots.Select(ob => new ObjectInfo
        {
            Id = ob.IdObjects,
            GlobalId = ob.IdGlobal,
            DefinitionId = ob.IdTypeObject,
            Name = ob.ObjectName,
            IsDeleted = ob.IsDelete ?? false
        }).ToArray();
    }

    /// <summary>
    ///     Получает информацию о связных объектах на которые ссылается объект с указанным Id
    /// </summary>
    /// <param name="toObjectId">Id объекта </param>
    /// <returns></returns>
    public IEnumerable<LinkObjectInfo> GetLinksTo(int toObjectId)
    {
        using var dal = OpenDal();
        // Passing false queries links by their target, so each result's FromId is toObjectId and
        // its ToId is the object that links to it.
        return GetLinks(toObjectId, false, dal);
    }

    /// <summary>
    /// Получает информацию о связных объектах к которым ссылается объект с указанным Id
    /// </summary>
    /// <param name="fromObjectId">Id объекта </param>
    /// <returns></returns>
    public IEnumerable<LinkObjectInfo> GetLinks(int fromObjectId)
    {
        using var dal = OpenDal();
        // Passing true returns links leaving fromObjectId, one result per time row of each link.
        return GetLinks(fromObjectId, true, dal);
    }

  /// <summary>
  /// Получает информацию о связных объектах к которым ссылается объект с указанным Id
  /// </summary>
  /// <param name="fromObjectIds">Id объекта </param>
  /// <param name="relations">фильтр по отношениям. Null - фильтр выключен</param>
  /// <returns></returns>
    public IEnumerable<LinkObjectFullInfo> GetLinks(IEnumerable<int> fromObjectIds,
        IEnumerable<Relation> relations)
    {
        // An empty id list returns an empty result without opening a dal.
        if (!fromObjectIds.Any())
        {
            return [];
        }

        using var dal = OpenDal();
        return GetLinksMany(fromObjectIds, relations, true, dal);
    }

    /// <summary>
    /// Получает информацию обо всех связях
    /// </summary>
    /// <returns></returns>
    public IEnumerable<LinkObjectFullInfo> GetAllLinks()
    {
        using var dal = OpenDal();
        var links = dal.GetAllLinks();
        // History rows are grouped by link id so ConvertTblLinksToLinkInfo can look up each link's
        // time rows; a link with no time row is left out of the result.
        var hists = dal.GetAllLinksHistory().GroupBy(l => l.IdLinkObjects)
                       .ToDictionary(g => g.Key, g => g.ToArray());

        return ConvertTblLinksToLinkInfo(links, hists, true);
    }

  /// <summary>
  /// Получает информацию о связных объектах на которые ссылается объект с указанным Id
  /// </summary>
  /// <param name="toObjectIds">Id объекта </param>
  /// <param name="relations">фильтр по отношениям. Null - фильтр выключен</param>
  /// <returns></returns>
    public IEnumerable<LinkObjectFullInfo> GetLinksTo(IEnumerable<int> toObjectIds,
        IEnumerable<Relation> relations)
    {
        if (!toObjectIds.Any())
        {
            return [];
        }

        using var dal = OpenDal();
        return GetLinksMany(toObjectIds, relations, false, dal);
    }

  /// <summary>
  /// Получает информацию о связных объектах по Id связей
  /// </summary>
  /// <param name="linksIds">Массив Id связей </param>
  /// <returns></returns>
    public IEnumerable<LinkObjectFullInfo> GetLinksByLinksIds(IEnumerable<int> linksIds)
    {

        if (!linksIds.Any())
        {
            return [];
        }

        using var dal = OpenDal();
        var links = dal.GetLinksByLinkIds(linksIds);
        // The same id list selects both the link rows and their time rows.
        var hists = dal.GetLinksHistory(linksIds);

        return ConvertTblLinksToLinkInfo(links, hists, true);
    }

    /// <summary>
    /// Общее количество объектов
    /// </summary>
    /// <returns></returns>
    public long GetObjectsCount()
    {
        using var dal = OpenDal();
        return dal.GetObjectsCount();
    }

    /// <summary>
    /// Получает информацию об объектах
    /// </summary>
    /// <param name="ids">массив Id объектов</param>
    /// <exception cref="ArgumentNullException">ids == null</exception>
    /// <returns></returns>
    public IEnumerable<ObjectInfo> GetObjects(IEnumerable<int> ids)
    {
        // The named argument selects the int-id overload with no dal, which then opens and
        // disposes its own.
        return GetObjects(ids, dal: null);
    }

    /// <summary>
    /// Получает информацию об объектах
    /// </summary>
    /// <returns></returns>
    public IReadOnlyList<ObjectInfo> GetAllObjects()
    {
        using var dal = OpenDal();
        // Each row is wrapped through the ObjectInfo constructor and materialized before the dal
        // is disposed.
        return dal.GetAllObjects()
                  .Select(ToObjectInfo)
                  .ToList();
    }

    /// <summary>
    /// Получает информацию об объектах
    /// </summary>
    /// <param name="globalIds">массив глоб.Id объектов</param>
    /// <exception cref="ArgumentNullException">globalIds == null</exception>
    /// <returns></returns>
    public IReadOnlyList<ObjectInfo> GetObjects(IEnumerable<Guid> globalIds)
    {
        return GetObjects(globalIds, null);
    }

    /// <summary>
    /// Получает информацию о всех не удаленных объектах с указанными Id и родителем, у которого есть валидная связь
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">ids == null</exception>
    public IEnumerable<ObjectInfo> GetAliveObjectsByTypes(IEnumerable<int> ids)
    {
        if (ids == null)
        {
            throw new ArgumentNullException(nameof(ids));
        }

        if (!ids.Any())
        {
            return [];
        }

        TblObjects[] objs;
        Dictionary<int, LinkObjectFullInfo[]> links = null;

        using (var dalInput = OpenDal())
        {
            // A null IsDelete passes the filter: !null is null, and ?? true keeps the row.
            objs = dalInput.GetObjectsByType(ids)
                           .Where(o => !o.IsDelete ?? true)
                           .ToArray();
            if (objs.Length != 0)
            {
                // Links are loaded by target (false), so FromId is the object itself and the
                // grouping gives each object its incoming links.
                links = GetLinksMany(objs.Select(o => o.IdObjects), null, false, dalInput)
                        .GroupBy(l => l.FromId)
                        .ToDictionary(g => g.Key, g => g.ToArray());
            }
        }

        var objList = new List<ObjectInfo>();
        foreach (var o in objs)
        {
            // An object with no incoming link rows is kept, and one whose incoming links are all
            // uninstalled is skipped. E.g. object 9 with links closed at 10:00 and 11:00 is
            // dropped, while one more open link would keep it.
            if (links.TryGetValue(o.IdObjects, out var objLinks) &&
                objLinks is { Length: > 0 })
            {
                if (objLinks.All(l => l.TimeUninstall != null))
                {
                    continue;
                }
            }
            objList.Add(ToObjectInfo(o));
        }

        return objList;
    }

    /// <summary>
    /// Получает информацию о всех не удаленных объектах с указанными Id
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">ids == null</exception>
    public IEnumerable<ObjectInfo> GetObjectsByTypes(IEnumerable<int> ids)
    {
        if (ids == null)
        {
            throw new ArgumentNullException(nameof(ids));
        }

        if (!ids.Any())
        {
            return [];
        }

        TblObjects[] objs;
        using (var dalInput = OpenDal())
        {
            // Same deleted-row filter as GetAliveObjectsByTypes, without any link check.
            objs = dalInput.GetObjectsByType(ids)
                           .Where(o => !o.IsDelete ?? true)
                           .ToArray();
        }

        // The mapping is deferred, so ToObjectInfo runs when the caller enumerates, on rows
        // already copied into the array.
        return objs.Select(ToObjectInfo);

       
    }

    /// <summary>
    /// Добавляет объекты, заполняя поле OutId
    /// </summary>
    /// <param name="objects">Массив добавляемых объектов</param>
    /// <exception cref="ArgumentNullException">objects == null</exception>
    public void AddObjects(IEnumerable<AddObjectArgs> objects)
    {
        // Objects, their parent links and their properties are written in one transaction, so a
        // failure in any step rolls back all of them.
        DoInTransaction(dal => AddObjectsInternal(objects, dal));
    }

    /// <summary>
    ///  Добавить переданные свойства, заполняя поле Id
    /// </summary>
    /// <param name="properties"></param>
    public void AddProperties(IEnumerable<AddPropertyArgs> properties)
    {
        DoInTransaction(dal => AddPropertiesInternal(properties, dal));
    }

    /// <summary>
    /// Сохранить историю изменения свойства.
    /// </summary>
    /// <param name="updates">Изменения</param>
    public void AddHistoryProperty(IEnumerable<PropertyHistory> updates)
    {
        DoInTransaction(dal => this.AddHistoryProperty(dal, updates));
    }

    /// <summary>
    /// Создание связных объектов
    /// </summary>
    /// <param name="links">массив описаний связей</param>
    public void LinkObjects(IEnumerable<LinkObjectAddArgs> links)
    {
        DoInTransaction(dal =>
        {
            // Every link here is added with no uninstall time. LinkObjectsInternal returns ids in
            // input order, and they are copied back to OutId by position.
            var ids = this.LinkObjectsInternal(links.Select(l =>
            new ValueTuple<int, int, int, double, DateTime, DateTime?>(l.FromId, l.ToId, l.Relation.ToLinkObjectId(), l.Coef,
                    l.TimeInstall, null)).ToArray(), dal);
            int i = 0;
            foreach (var lid in links)
            {
                lid.OutId = ids[i];
                i++;
            }
        });
    }

    /// <summary>
    /// Создание связных объектов
    /// </summary>
    /// <param name="links">массив описаний связей</param>
    public void LinkObjects(IEnumerable<LinkObjectFullAddArgs> links)
    {
        var linksParams = links.Select(l =>
        {
            DateTime? dt = null;
            // DateTimeOffset.MaxValue marks an open link and becomes null; any other end time is
            // converted to UTC and stored as a plain DateTime.
            if (l.TimeUninstall != DateTimeOffset.MaxValue)
            {
                dt = l.TimeUninstall.ToUniversalTime().DateTime;
            }

            return new ValueTuple<int, int, int, double, DateTime, DateTime?>(l.FromId, l.ToId, l.Relation.ToLinkObjectId(), l.Coef,
                l.TimeInstall, dt);
        });


        DoInTransaction(dal =>
        {
            // linksParams is a deferred query, materialized here inside the transaction; the ids
            // are then copied to OutId in input order.
            var ids = this.LinkObjectsInternal(linksParams.ToArray(), dal);
            int i = 0;
            foreach (var lid in links)
            {
                lid.OutId = ids[i];
                i++;
            }
        });
    }

    /// <summary>
    /// Удаляет момент времени для указанных связей
    /// Null - удаление всех моментов времени
    /// </summary>
    /// <param name="links"></param>
    /// <returns></returns>
    public int RemoveLinkTimes(params LinkObjectTimeArgs[] links)
    {
        // Returns the dal's count, which is committed only if the call does not throw.
        return DoInTransaction(dal => dal.RemoveLinkTimes(links));
    }

    /// <summary>
    /// Удаляет связи
    /// </summary>
    /// <param name="links"></param>
    public void UninstallLinks(IEnumerable<LinkObjectRemoveArgs> links)
    {
        DoInTransaction(dal =>
        {
            // All links are closed in one transaction; closing a link can also deactivate its
            // target, as UninstallLink does.
            foreach (var l in links)
            {
                UninstallLink(l, dal);
            }
        });
    }

    /// <summary>
    /// Удаляет связи Навсегда
    /// </summary>
    public void RemoveLinksForever(IEnumerable<int> links)
    {
        // A null or empty list returns without opening a dal.
        if (links?.Any() != true)
        {
            return;
        }

        DoInTransaction(dal =>
        {
            // Targets are read before the links are deleted, because afterwards the link rows are
            // gone and the targets could no longer be found.
            var linksTo = dal.GetLinksByLinkIds(links).Select(l => l.IdobjectTo).Distinct().ToArray();
            dal.RemoveLinksForever(links);
            // Only targets that the dal now lists as roots are removed recursively, with their
            // descendants that have no other parent. E.g. deleting link 5 from object 1 to object
            // 2 removes 2 and its subtree if 2 then appears among the roots.
            var idsRoots = dal.GetRoots().Select(r => r.IdObjects);
            //найдем линки и свойства, которые необходимо удалить вместе с объектом
            foreach (var id in idsRoots.Intersect(linksTo))
            {
                RemoveObjectForeverRecurse(id, dal);
            }
        });
    }

    /// <summary>
    /// Обновляет параметры связей с сервером хранения связей
    /// </summary>
    /// <param name="links"></param>
    public void UpdateLinksHistory(IEnumerable<LinkObjectUpdateArgs> links)
    {
        // Updates run on one dal without a transaction, so each update stands on its own.
        using var dal = OpenDal();
        foreach (var l in links)
        {
            dal.UpdateLinkHistory(l);
        }
    }

    /// <summary>
    /// Удаляет объекты и все связи объекта Навсегда
    /// </summary>
    public void RemoveObjectsForever(IEnumerable<int> ids)
    {
        if (ids == null)
        {
            throw new ArgumentNullException(nameof(ids));
        }

        if (!ids.Any())
        {
            return;
        }
        
        // Links are deleted before objects, all inside one transaction.
        DoInTransaction(dal => RemoveObjectsForeverRecurse(ids, dal));
    }

    /// <summary>
    /// Удаляет объект (ставит флаг Invalid)
    /// </summary>
    /// <param name="args"></param>
    public void DeactivateObjects(IEnumerable<RemoveObjectArgs> args)
    {
        foreach (var ob in args)
        {
            // Each object is deactivated in its own transaction, so a failure on one leaves
            // earlier ones committed.
            DoInTransaction(dal => DeactivateObject(ob, dal));
        }
    }

    /// <summary>
    /// Обновление объектов
    /// </summary>
    /// <param name="objects"></param>
    public void UpdateObjects(IEnumerable<UpdateObjectArgs> objects)
    {
        // All renames share one transaction.
        DoInTransaction(dal =>
        {
            foreach (var ob in objects)
            {
                UpdateObject(ob, dal);
            }
        });
    }

    /// <summary>
    /// Обновление свойств
    /// </summary>
    /// <param name="properties"></param>
    public void UpdateProperties(IEnumerable<UpdatePropertyArgs> properties)
    {
        // Properties are split by casting the type id to PropertyType. A string blob value is
        // stored as UTF-8, and any other non-byte[] value reaches the dal as null. No transaction
        // wraps the two updates.
        var grouped = properties.Partition(p => ((PropertyType)p.PropertyTypeId).IsBlob());
        var blobs = grouped[true].AsReadOnlyList();
        var props = grouped[false].AsReadOnlyList();
        using var dal = OpenDal();
        if (blobs.Any())
        {
            var updates = blobs
                          .Select(b => new PropertyBlobUpdate(b.ObjectId, b.PropertyTypeId,
                              b.Value is string s ? Encoding.UTF8.GetBytes(s) : b.Value as byte[],
                              b.Timestamp, (int)b.Quality, false))
                          .ToList();
            dal.UpdateBlobProperties(updates);
        }

        if (props.Count != 0)
        {
            // Non-blob updates are mapped to property rows and sent in one dal call.
            dal.UpdateProperties(props.Select(p => new TblProperties
            {
                IdObjectParent = p.ObjectId,
                IdTypeProperty = p.PropertyTypeId,
                PropertyValue = p.Value,
                Quality = (int)p.Quality,
                TimeStamp = p.Timestamp
            }));
        }
    }

    /// <summary>
    /// Обновляет историю
    /// </summary>
    /// <param name="updates"></param>
    public void UpdatePropertiesHistory(IEnumerable<UpdatePropertyHistoryArgs> updates)
    {
        // All history edits share one transaction and one dal.
        DoInTransaction(dal =>
        {
            foreach (var u in updates)
            {
                UpdatePropertyHistory(u, dal);
            }
        });
    }

    /// <summary>
    /// Удаляет данные из истории
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what)
    {
        return DoInTransaction(dal => dal.RemoveFromPropertyHistory(what));
    }

    /// <summary>
    /// Удаляет связи Свойств и свойства
    /// </summary>
    /// <param name="ids"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public void RemoveProperties(IEnumerable<int> ids)
    {
        if (ids == null)
        {
            throw new ArgumentNullException(nameof(ids));
        }

        if (!ids.Any())
        {
            return;
        }

        DoInTransaction(dal => dal.RemoveProperties(ids));
    }

    /// <summary>
    /// Получение Истории свойства
    /// </summary>
    /// <param name="objectId"></param>
    /// <returns></returns>
    public IEnumerable<PropertyHistory> GetObjectPropertiesHistory(int objectId)
    {
        IEnumerable<TblHistoryChangeProperties> props;
        using (var dal = OpenDal())
        {
            // The object's property ids select its history rows, which are converted with their
            // timestamp kind set to UTC.
            var properties = dal.GetProperties(objectId);
            props = dal.GetPropertiesHistory(properties.Select(p => p.IdProperty));
        }

        return props.Select(ConvPropertyHistory).ToArray();
    }

    /// <summary>
    /// Получение Истории свойств указанных типов
    /// </summary>
    /// <param name="propIds"></param>
    /// <returns></returns>
    public IEnumerable<PropertyHistory> GetPropertiesHistory(IEnumerable<int> propIds)
    {
        using var dal = OpenDal();
        return dal.GetPropertiesHistory(propIds).Select(ConvPropertyHistory).ToArray();
    }

    /// <summary>
    /// Get properties owners
    /// </summary>
    /// <param name="propertiesIds"></param>
    /// <returns></returns>
    public IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds)
    {
        using var dal = OpenDal();
        return dal.GetPropertiesOwners(propertiesIds);
    }

    /// <summary>
    /// Получает свойства у объекта с указанным Id
    /// </summary>
    /// <param name="objectId">Id объекта</param>
    /// <returns></returns>
    public IEnumerable<ObjectProperty> GetProperties(int objectId)
    {
        // The stopwatch measures only opening the dal and stops before the query; the dal's own
        // times are added by IncTimesFromDal.
        var stopwatch = _inProcessingStopwatch.Value;
        // SQL time is reset so this thread does not report a previous call's value.
        _inSqlTime.Value = TimeSpan.Zero;
        stopwatch.Restart();
        IEnumerable<TblProperties> properties;
        using (var dal = OpenDal())
        {
            stopwatch.Stop();
            properties = dal.GetProperties(objectId);
            _inProcessingTime.Value = stopwatch.Elapsed;
            IncTimesFromDal(dal);
        }

        // Blob values are resolved after this dal is closed, by GetObjectProperties, which opens
        // another.
        return GetObjectProperties(properties);
    }

    /// <summary>
    /// Возвращает все свойства
    /// </summary>
    /// <returns></returns>
    public IReadOnlyList<ObjectProperty> GetAllProperties()
    {
        using var dal = OpenDal();
        return GetObjectProperties(dal.GetAllProperties());
    }

    /// <summary>
    /// Получает свойства у объектов с указанным списком Id
    /// </summary>
    /// <param name="objectsIds">Массив id объектов</param>
    /// <remarks>Если Id объекта не задан или объект не найден, то для соответсвующего поля в массиве будет пустой список</remarks>
    /// <returns>Список свойств объекта</returns>
    public IReadOnlyList<ObjectProperty> GetProperties(IEnumerable<int> objectsIds)
    {
        if (!objectsIds.Any())
        {
            return [];
        }

        var stopwatch = _inProcessingStopwatch.Value;
        stopwatch.Restart();
        IEnumerable<TblProperties> properties;
        _inSqlTime.Value = TimeSpan.Zero;
        using (var dal = OpenDal())
        {
            stopwatch.Stop();
            // Duplicate ids are removed before the query, e.g. [3, 3, 5] queries [3, 5].
            objectsIds = objectsIds.Distinct().ToArray();
            properties = dal.GetProperties(objectsIds);
            _inProcessingTime.Value = stopwatch.Elapsed;
            IncTimesFromDal(dal);
        }

        return GetObjectProperties(properties);
    }

    public IEnumerable<PropertyBase> GetPropertiesValues(IEnumerable<int> propsIds, bool getHistory)
    {
        if (!propsIds.Any())
        {
            return [];
        }

        IEnumerable<TblProperties> props;
        using (var dal = OpenDal())
        {
            // Values come straight from the property rows; the blob table is not read here.
            props = dal.GetPropertiesByIds(propsIds);
        }

        // Timestamp ticks are kept and the kind is relabeled as UTC without any shift.
        return props.Select(ob => new PropertyBase
        {
            Id = ob.IdProperty,
            DefinitionId = ob.IdTypeProperty,
            Timestamp = new DateTime(ob.TimeStamp.Ticks, DateTimeKind.Utc),
            Quality = (Quality)ob.Quality,
            Value = ob.PropertyValue
        });
    }

    /// <inheritdoc />
    public string[] CreateAddressSpaceScripts
    {
        get => _createAddressSpaceScripts;
        // Null is stored as an empty array, which CreateAddressSpace rejects the same way as null.
        set => _createAddressSpaceScripts = value ?? [];
    }


    /// <summary>
    /// Read after a property call on the same thread to get that call's timings.
    /// </summary>
    public TimeSpan ThreadLocalInProcessingTime => _inProcessingTime.Value;
    public TimeSpan ThreadLocalInSqlTime => _inSqlTime.Value;

    private ObjectInfo ToObjectInfo(TblObjects arg)
    {
        return new ObjectInfo(arg);
    }

    private IDal OpenDal()
    {
        return _dalFactory.GetDal();
    }

    private IEnumerable<LinkObjectInfo> GetLinks(int toObjectId, bool bFrom, IDal dalInput)
    {
        // When no links exist, hists stays null; the conversion loop then has no links and never
        // looks it up.
        LoadLinks(toObjectId, bFrom, dalInput, out var links, out var hists);

        return ConvertTblLinksToLinkInfo(links, hists, bFrom);
    }

    private IEnumerable<LinkObjectFullInfo> GetLinksMany(IEnumerable<int> fromObjectIds,
        IEnumerable<Relation> relations,
        bool bFrom, IDal dalInput)
    {
        LoadLinksMany(fromObjectIds, relations, bFrom, dalInput, out var links, out var hists);
        return ConvertTblLinksToLinkInfo(links, hists, bFrom);
    }
    
    /// <summary>
    /// Each link yields one result per time row, and a link with no time rows yields nothing. E.g.
    /// link 4 with rows installed at 08:00 and 12:00 becomes two results that share LinkId 4.
    /// </summary>
    private IEnumerable<LinkObjectFullInfo> ConvertTblLinksToLinkInfo(IEnumerable<TblLinkObjects> links,
        Dictionary<int, TblLinkObjectsTime[]> hists,
        bool bFrom)
    {
        var array = new List<LinkObjectFullInfo>();
        foreach (var l in links)
        {
            if (hists.TryGetValue(l.IdlinkObjects, out var hist))
            {
                array.AddRange(hist.Select(hist => ToLinkObjectsInfo(bFrom, l, hist)));
            }
        }

        return array;
    }

    /// <summary>
    /// bFrom picks the side: true reports the link's source as FromId and its target as ToId, while
    /// false swaps them, so FromId is always the queried object. Without a time row the result gets
    /// TimeInstall MaxValue, no uninstall time and Coef 1.
    /// </summary>
    private static LinkObjectFullInfo ToLinkObjectsInfo(bool bFrom, TblLinkObjects l, TblLinkObjectsTime? hist)
    {
        var linkInfo = new LinkObjectFullInfo
        {
            ToId = bFrom ? l.IdobjectTo : l.IdobjectFrom,
            Relation = l.IdtypeObjectLink.HasValue ? l.IdtypeObjectLink.Value.ToRelation() : Relation.None,
            TimeInstall = hist?.TimeInstall ?? DateTime.MaxValue,
            TimeUninstall = hist?.TimeUninstall,
            Coef = hist?.Coef ?? 1,
            LinkId = l.IdlinkObjects,
            FromId = !bFrom ? l.IdobjectTo : l.IdobjectFrom
        };

        return linkInfo;
    }

    /// <summary>
    /// Time rows are fetched only when at least one link exists; otherwise hists is null.
    /// </summary>
    private void LoadLinks(int toObjectId, bool bFrom, IDalLinks dalInput, out List<TblLinkObjects> links,
        out Dictionary<int, TblLinkObjectsTime[]> hists)
    {
        hists = null;
        links = dalInput.GetLinks(toObjectId, bFrom).ToList();
        if (links.Count == 0)
        {
            return;
        }

        hists = dalInput.GetLinksHistory(links.Select(l => l.IdlinkObjects));
    }

    
    private void LoadLinksMany(IEnumerable<int> toObjectIds, IEnumerable<Relation> relations, bool bFrom,
        IDalLinks dalInput, out List<TblLinkObjects> links,
        out Dictionary<int, TblLinkObjectsTime[]> hists)
    {
        hists = null;
        // Relations are converted to type ids; a null relation list is passed on as null.
        links = dalInput.GetLinksMany(toObjectIds, relations?.Select(r => r.ToLinkObjectId()), bFrom).ToList();

        if (links.Count == 0)
        {
            return;
        }

        hists = dalInput.GetLinksHistory(links.Select(l => l.IdlinkObjects));
    }

    /// <summary>
    /// Получает информацию об объектах по массиву Id
    /// </summary>
    /// <param name="ids"></param>
    /// <param name="dal"> </param>
    /// <returns></returns>
    private IEnumerable<ObjectInfo> GetObjects(IEnumerable<int> ids, IDal? dal)
    {
        // Called with the caller's dal from RemoveObjectLinks, or with null from the public
        // overload.
        if (ids == null)
        {
            throw new ArgumentNullException(nameof(ids));
        }

        if (!ids.Any())
        {
            return [];
        }
       

        return LoadDalObjects(ids, dal).Select(ToObjectInfo)
                                             .ToArray();
    }

    private IReadOnlyList<ObjectInfo> GetObjects(IEnumerable<Guid> globalIds, IDal dal)
    {
        if (globalIds == null)
        {
            throw new ArgumentNullException(nameof(globalIds));
        }

        if (!globalIds.Any())
        {
            return [];
        }

        return LoadDalObjects(globalIds, dal).Select(ToObjectInfo)
                                             .ToArray();
    }

    private IEnumerable<TblObjects> LoadDalObjects(IEnumerable<int> ids, IDal dal)
    {
        // Without a dal from the caller, a new one is opened and then disposed when this method
        // returns.
        if (dal == null)
        {
            using var newDal = OpenDal();
            return newDal.GetObjects(ids);
        }

        return dal.GetObjects(ids);
    }

    private IEnumerable<TblObjects> LoadDalObjects(IEnumerable<Guid> ids, IDal dal)
    {
        if (dal == null)
        {
            using var newDal = OpenDal();
            return newDal.GetObjects(ids);
        }

        return dal.GetObjects(ids);
    }

    private void AddObjectsInternal(IEnumerable<AddObjectArgs> objects, IDal dal)
    {
        if (objects == null || !objects.Any())
        {
            return;
        }

        // PrepareObjects is lazy, so its name check throws only when the dal enumerates it.
        var prepared = PrepareObjects(objects);
        // The loop below matches the returned ids to objects by position.
        var ids = dal.AddObjects(prepared);

        int i = 0;
        var links = new List<ValueTuple<int, int, int, double, DateTime, DateTime?>>();
        foreach (var originalObject in objects)
        {
            var outId = ids[i];
            originalObject.OutId = outId;
            // Each non-root object gets a link from its ParentId to its new id. The end time is
            // taken only when LinkArgs is a LinkObjectInfo; otherwise the link stays open.
            if (!originalObject.IsRootObject)
            {
                if (originalObject.LinkArgs == null)
                {
                    throw new ArgumentNullException("LinkArgs", "LinkArgs не заданы");
                }

                links.Add(new(originalObject.ParentId, outId, originalObject.LinkArgs.Relation.ToLinkObjectId(),
                    originalObject.LinkArgs.Coef, originalObject.LinkArgs.TimeInstall, 
                    originalObject.LinkArgs is LinkObjectInfo l? l.TimeUninstall : null ));
            }

            i++;
        }

        i = 0;
        if (links.Count > 0)
        {
            var ids2 = LinkObjectsInternal(links.ToArray(), dal);
            // Link ids come back in the order the links were added, which is the order of non-root
            // objects, so the same filter walks them in step. E.g. objects [root, A, B] give
            // ids2[0] to A and ids2[1] to B.
            foreach (var originalObject in objects.Where(o => !o.IsRootObject))
            {
                originalObject.OutLinkId = ids2[i];
                i++;
            }
        }

        // Each property gets the new object id as its parent. props is an array, so
        // AddPropertiesInternal fills OutId on these same instances.
        var props = objects.Where(o => o.Properties != null)
                           .SelectMany(o => o.Properties.Select(p => new AddPropertyArgs
                           {
                               ParentId = o.OutId,
                               PropertyDefinitionId = p.PropertyDefinitionId,
                               Quality = p.Quality,
                               Timestamp = p.Timestamp,
                               Value = p.Value
                           })).ToArray();
        AddPropertiesInternal(props, dal);
        if (props is null || !props.Any())
        {
            return;
        }

        //найдем соотв. уже добавленные свойства, чтобы вернуть назад им Id
        foreach (var originalObject in objects)
        {
            if (originalObject.Properties != null)
            {
                foreach (var originalProperty in originalObject.Properties)
                {
                    // Matches on parent id and definition id; Array.Find takes the first match, so
                    // properties that share a definition on one object all receive that first id.
                    var add = Array.Find(props, p =>
                        p.ParentId == originalObject.OutId &&
                        p.PropertyDefinitionId == originalProperty.PropertyDefinitionId);
                    if (add != null)
                    {
                        originalProperty.OutId = add.OutId;
                    }
                }
            }
        }
    }

    private IEnumerable<TblObjects> PrepareObjects(IEnumerable<AddObjectArgs> objects)
    {
        foreach (var obj in objects)
        {
            // A missing name throws ArgumentNullException, and an empty GlobalId is replaced by a
            // new Guid.
            if (string.IsNullOrEmpty(obj.Name))
            {
                throw new ArgumentNullException("obj", "args.Name не задано");
            }

            yield return new TblObjects
            {
                IdTypeObject = obj.DefinitionId,
                ObjectName = obj.Name,
                IdGlobal = obj.GlobalId == Guid.Empty ? Guid.NewGuid() : obj.GlobalId
            };
        }
    }

    /// <summary>
    /// Each history entry is added by its own dal call inside the caller's transaction.
    /// </summary>
    private void AddHistoryProperty(IDal dal, IEnumerable<PropertyHistory> updates)
    {
        foreach (var val in updates)
        {
            dal.AddHistoryProperty(new TblHistoryChangeProperties(val));
        }
    }

    private void DoInTransaction(Action<IDal> action)
    {
        // The void form wraps the action in a Func that returns null.
        DoInTransaction<object?>(c =>
        {
            action(c);
            return null;
        });
    }

    private TReturn DoInTransaction<TReturn>(Func<IDal, TReturn> action)
    {
        var result = default(TReturn)!;
        // One dal serves the whole action. On any exception the transaction is rolled back and the
        // exception rethrown; otherwise it is committed after the action returns.
        using var dal = OpenDal();
        dal.BeginTransaction();
        try
        {
            result = action(dal);
        }
        catch (Exception)
        {
            dal.RollbackTransaction();
            throw;
        }

        dal.CommitTransaction();
        return result;
    }

    private int[] LinkObjectsInternal((int, int, int, double, DateTime, DateTime?)[] linksParams, IDal dal)
    {
        if (linksParams.Length == 0)
        {
            return _noIds;
        }

        // Both ends of every link are checked, and linking to or from a deleted object throws with
        // the deleted objects listed.
        var ids = linksParams.SelectMany(lp=> new []{ lp.Item1, lp.Item2});
        var deletedObjs = dal.GetDeletedObjects(ids);
        if (deletedObjs.Any())
        {
            throw new AssException(
                $"Попытка создать связь с объектами({string.Join(", ", deletedObjs.Select(d => $"Name:{d.ObjectName} Id:{d.IdObjects}"))}), который был удален ");
        }

        // A link is rejected if the reverse pair (to, from) already has a time row with no
        // uninstall time.
        if (HasAliveLinks(linksParams.Select(lp=> new ValueTuple<int,int>(lp.Item1, lp.Item2)), dal))
        {
            throw new AssException(string.Format("Попытка создать связь ({0}-{1}), при наличии свзяи ({1}-{0})", 0, 1));
        }

        // Existing links for the same (from, to) pairs, with their time rows, decide whether a new
        // link row is needed or only a new time row.
        var links = dal.GetLinksMany(linksParams.Select(li => new ValueTuple<int, int>(li.Item1, li.Item2))).ToArray();
        Dictionary<int, TblLinkObjectsTime[]> hists;
        if (links.Length == 0)
        {
            hists = new Dictionary<int, TblLinkObjectsTime[]>();
        }
        else
        {
            hists = dal.GetLinksHistory(links.Select(pl => pl.IdlinkObjects));
        }

        var newLinks = new List<(TblLinkObjects, TblLinkObjectsTime)>();
        var newLinkTimes = new List<TblLinkObjectsTime>();
        var ids1 = new List<int>();
        foreach (var (from,to, relationDef, coef, timeInstall,timeUninstall) in linksParams)
        {
            var templinks = links.Where(pl =>
                pl.IdobjectTo == to && pl.IdobjectFrom == from).ToArray();
            int id = -1;
            if (templinks.Length != 0)
            {
                foreach (var templink in templinks)
                {
                    // A link with the same ends and relation type is reused, and its id gets a new
                    // time row. It is rejected if any earlier row has the same install time or the
                    // same uninstall time; since null equals null, an open row blocks a new open
                    // one. E.g. existing 08:00–open plus new 09:00–open throws.
                    if (templink.IdtypeObjectLink == relationDef)
                    {
                        if (hists.TryGetValue(templink.IdlinkObjects, out var lhs))
                        {
                            if (lhs.Any(hist => hist.TimeInstall == timeInstall))
                            {
                                throw new AssException(
                                    "Невозможно установить связь для объекта т.к. она уже была установлена(время начала совпадает)!");
                            }
                            
                            if (lhs.Any(hist => hist.TimeUninstall == timeUninstall))
                            {
                                throw new AssException(
                                    "Невозможно установить связь для объекта т.к. она уже была установлена(время конца совпадает)!");
                            }
                        }

                        id = templink.IdlinkObjects;
                        break;
                    }
                }
            }

            // -1 marks a link that has no row yet; its time row keeps -1 until the new link id is
            // known.
            if (id == -1)
            {
                newLinks.Add((new TblLinkObjects
                    {
                        IdobjectFrom = from, IdobjectTo = to,
                        IdtypeObjectLink = relationDef
                    },
                    new TblLinkObjectsTime
                    {
                        IdLinkObjects = id,
                        Coef = coef,
                        TimeInstall = timeInstall,
                        TimeUninstall = timeUninstall
                    }));
            }
            else
            {
                newLinkTimes.Add(new TblLinkObjectsTime
                {
                    IdLinkObjects = id,
                    Coef = coef,
                    TimeInstall = timeInstall,
                    TimeUninstall = timeUninstall
                });
            }

            ids1.Add(id);
        }

        int[] idsArr = null;
        if (newLinks.Count > 0)
        {
            idsArr = dal.AddLinkObjects(newLinks.Select(l => l.Item1));
        }

        // New link ids fill the -1 slots in order, and the same id is written to the matching
        // pending time row. E.g. ids1 [-1, 7, -1] with idsArr [20, 21] becomes [20, 7, 21].
        var prevIds = 0;
        if (idsArr != null && idsArr.Any())
        {
            for (int x = 0; x < ids1.Count; x++)
            {
                if (ids1[x] == -1)
                {
                    ids1[x] = idsArr[prevIds];
                    newLinks[prevIds].Item2.IdLinkObjects = idsArr[prevIds];
                    prevIds++;
                }
            }
        }

        // Time rows for reused and new links are inserted together, once every new link has its
        // id.
        newLinkTimes.AddRange(newLinks.Select(l => l.Item2));
        if (newLinkTimes.Count > 0)
        {
            dal.AddLinkObjectsTime(newLinkTimes);
        }

        // Ids line up with linksParams by position.
        return ids1.ToArray();
    }

    private bool HasAliveLinks(IEnumerable<ValueTuple<int,int>> linksInfos, IDal dal)
    {
        // Each pair is swapped so the lookup finds links in the opposite direction.
        var links = dal.GetLinksMany(linksInfos.Select(li => new ValueTuple<int, int>(li.Item2, li.Item1))).ToArray();
        if (links.Length != 0)
        {
            var hists = dal.GetLinksHistory(links.Select(l => l.IdlinkObjects));
            return hists.Any(l => l.Value.Any(l2 => l2.TimeUninstall == null));
        }

        return false;
    }

    private bool IsObjectHaveAliveLinksTo(int objId, IDal dal)
    {
        // Looks at links pointing to objId and is true if any of their time rows is still open.
        return GetLinks(objId, false, dal).Any(l => l.TimeUninstall == null);
    }

    private void UninstallLink(LinkObjectRemoveArgs link, IDal dal)
    {
        // Link ids must be positive.
        if (link.LinkId <= 0)
        {
            throw new AssException(
                $"arguments for link objects incorrect linkId {link.LinkId}  ");
        }

        // The link row is read before it is uninstalled so that its target is known.
        var linkInfo = dal.GetLinkByIdLink(link.LinkId);

        dal.UninstallLink(link.LinkId, link.TimeUninstall);
        // When the target is left with no open incoming link, it is deactivated at the same time
        // without closing its own links (deactivateLinks false).
        if (!IsObjectHaveAliveLinksTo(linkInfo.IdobjectTo, dal))
        {
            DeactivateObject(new RemoveObjectArgs {Id = linkInfo.IdobjectTo, TimeUninstall = link.TimeUninstall}, dal,
                false);
        }
    }

    private void RemoveObjectForeverRecurse(int id, IDal dal)
    {
        RemoveObjectsForeverRecurse(new[] {id}, dal);
    }
    
    private void RemoveObjectsForeverRecurse(IEnumerable<int> ids, IDal dal)
    {
        var sw = new Stopwatch();
        sw.Start();
        // Collects descendants to delete and every link touching the given ids or those
        // descendants.
        var (objs, links) = GetObjAndLinksIdsToRemoveRecurce(ids, dal);

        sw.Restart();
        if (links != null && links.Any())
        {
            dal.RemoveLinksForever(links);
        }

        sw.Restart();
        // The given ids are deleted along with the collected descendants, after their links.
        var all = objs.Concat(ids);
        if (all != null || all.Any())
        {
            dal.RemoveObjectsForever(all);
        }
    }

    private int[] GetObjectsIdsWithoutOtherIncommingLinks(IEnumerable<int> objIds, IEnumerable<int> objIdsToDelete,
        IDal dal)
    {
        // Loads links into each candidate (false), so FromId is the candidate and ToId the source;
        // sources inside the deletion set are ignored.
        var linksTo = GetLinksMany(objIds, Array.Empty<Relation>(), false, dal)
           .Where(l => !objIdsToDelete.Contains(l.ToId));

        // Candidates with any incoming link from outside the set are kept. E.g. deleting 1 with
        // links 1→2, 1→3 and 4→3 returns [2], since 3 still has parent 4.
        return objIds.Except(linksTo.Select(l => l.FromId))
                     .ToArray();
    }

    private (IEnumerable<int>, IEnumerable<int>) GetObjAndLinksIdsToRemoveRecurce(IEnumerable<int> idObjects, IDal dal)
    {
        if (idObjects == null || !idObjects.Any())
        {
            var ints = Array.Empty<int>();
            return (ints, ints);
        }

        var objReturn = new List<int>();
        var linksReturns = new List<int>();

        var relations = Array.Empty<Relation>();

        // Outgoing links give child candidates and their link ids; children with other parents are
        // kept, but the links to them are still removed.
        LoadLinksMany(idObjects, relations, true, dal, out var links, out var hist);

        var from = links.Select(l => ToLinkObjectsInfo(true, l, null)).ToArray();

        if (from.Length != 0)
        {
            objReturn.AddRange(GetObjectsIdsWithoutOtherIncommingLinks(from.Select(l => l.ToId), idObjects, dal));
            linksReturns.AddRange(from.Select(l => l.LinkId));
        }

        // Incoming links to the given ids are removed too.
        LoadLinksMany(idObjects, relations, false, dal, out links, out hist);
        var to = links.Select(l => ToLinkObjectsInfo(false, l, null)).ToArray();
        if (to.Length != 0)
        {
            linksReturns.AddRange(to.Select(l => l.LinkId));
        }

        // Recursion continues with the children selected above and stops at a level with none,
        // which returns empty lists.
        var tuple = GetObjAndLinksIdsToRemoveRecurce(objReturn, dal);
        var objectsToRemove = tuple.Item1;
        var linksToRemove = tuple.Item2;
        objReturn.AddRange(objectsToRemove);
        linksReturns.AddRange(linksToRemove);
        return (objReturn, linksReturns);
    }


    private IEnumerable<int> DeactivateObject(RemoveObjectArgs args, IDal dal, bool deactivateLinks = true)
    {
        if (deactivateLinks)
        {
            // Open links in both directions are closed at TimeUninstall before the object is
            // flagged; the returned ids are the not-deleted targets of its open outgoing links.
            var returnVal = RemoveObjectLinks(args.Id, args.TimeUninstall, dal);
            dal.DeactivateObject(args.Id, args.TimeUninstall);
            return returnVal;
        }

        dal.DeactivateObject(args.Id, args.TimeUninstall);
        return _noIds;
    }


    private List<int> RemoveObjectLinks(int idObject,DateTime uninstallTime, IDal dal)
    {
        var objToDeactivate = new List<int>();
        var linksToDeactivate = new List<int>();

        var links = GetLinks(idObject, true, dal);
        if (links.Any())
        {
            // Only open outgoing links count, and their targets are reported if not already
            // deleted.
            var inks = links.Where(l => l.TimeUninstall == null).ToArray();
            if (inks.Length != 0)
            {
                var objInfos = GetObjects(inks.Select(l => l.ToId), dal);
                objToDeactivate.AddRange(objInfos.Where(o => !o.IsDeleted)
                                                 .Select(o => o.Id));
            }

            linksToDeactivate.AddRange(inks.Select(l => l.LinkId));
        }

        links = GetLinks(idObject, false, dal);
        if (links.Any())
        {
            // Open incoming links are closed too; all closures go in one dal call with the same
            // time.
            linksToDeactivate.AddRange(links.Where(l => l.TimeUninstall == null)
                                            .Select(l => l.LinkId));
        }

        if (linksToDeactivate.Count > 0)
        {
            dal.UninstallLinks(linksToDeactivate, uninstallTime);
        }

        return objToDeactivate;
    }

    private void UpdateObject(UpdateObjectArgs updates, IDal dal)
    {
        dal.UpdateObject(updates.Id, updates.NewName);
    }

    private void UpdatePropertyHistory(UpdatePropertyHistoryArgs u, IDal dal)
    {
        dal.UpdatePropertyHistory(u.Id, u.Timestamp, u.NewValue, u.NewQuality, u.NewTimestamp);
    }

    private void AddPropertiesInternal(IEnumerable<AddPropertyArgs> properties, IDal dal)
    {
        if (properties is null || !properties.Any())
        {
            return;
        }

        // prepareds is deferred, so each enumeration calls PrepareProperty again. The later Where
        // runs after OutId is set below, so when properties yields the same objects, each blob
        // row's IdBlob is the new property id.
        var prepareds = properties.Select(p => PrepareProperty(p.ParentId, p));
        var result = dal.AddProperties(prepareds.Select(p => p.Item1));
        int i = 0;
        foreach (var e in properties)
        {
            // Returned ids are written back by position.
            e.OutId = result[i];
            i++;
        }

        var props = prepareds.Where(p => p.Item2 != null)
                             .Select(p => new TblBlobs
                             {
                                 IdBlob = p.Item1.IdProperty,
                                 BlobValue = p.Item2,
                                 TimeStamp = p.Item1.TimeStamp
                             });
        if (props.Any())
        {
            dal.AddBlobs(props);
        }
    }

    private (TblProperties, byte[]) PrepareProperty(int idobject, AddPropertyArgs arg)
    {
        byte[] blob = null;
        var prop = new TblProperties
        {
            IdProperty = arg.OutId,
            IdObjectParent = idobject,
            IdTypeProperty = arg.PropertyDefinitionId,
            TimeStamp = arg.Timestamp,
            Quality = (int)arg.Quality
        };
        // A blob-typed value is not stored in the property row; it goes to the blob table instead.
        if (!((PropertyType)arg.PropertyDefinitionId).IsBlob())
        {
            prop.PropertyValue = arg.Value;
        }
        else
        {
            blob = PrepareBlobValue(arg.Value);
        }

        return (prop, blob);
    }

    private static byte[] PrepareBlobValue(object? argValue)
    {
        byte[] blob;
        // A byte[] is kept as is, a string becomes UTF-8 bytes, null or empty becomes an empty
        // array, and any other type throws.
        if (argValue is byte[] ba)
        {
            blob = ba;
        }
        else if (argValue is string str)
        {
            blob = string.IsNullOrEmpty(str) ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(str);
        }
        else if (argValue == null)
        {
            blob = Array.Empty<byte>();
        }
        else
        {
            throw new AssException($"Не могу сохранить тип {argValue?.GetType().Name} в блоб");
        }

        return blob;
    }

    private PropertyHistory ConvPropertyHistory(TblHistoryChangeProperties p)
    {
        var prop = new PropertyHistory
        {
            Id = p.IdProperty,
            Value = p.PropertyValue,
            Timestamp = new DateTime(p.TimeStamp.Ticks, DateTimeKind.Utc),
            Quality = (Quality) p.Quality
        };

        return prop;
    }

    private void IncTimesFromDal(IDal dal)
    {
        // Processing time accumulates, while SQL time is overwritten with the dal's latest
        // per-thread value.
        _inProcessingTime.Value += dal.ThreadLocalInProcessingTime;
        _inSqlTime.Value = dal.ThreadLocalInSqlTime;
    }

    private IReadOnlyList<ObjectProperty> GetObjectProperties(IEnumerable<TblProperties> dalProps)
    {
        var stopwatch = _inProcessingStopwatch.Value;
        stopwatch.Restart();
        Dictionary<int, TblBlobs>? blobsCache = null;
        using (var dal = OpenDal())
        {
            // All blob-typed property ids are fetched in one call and cached by id.
            var blobsIds = dalProps.Where(dp => ((PropertyType)dp.IdTypeProperty).IsBlob())
                                   .Select(dp => dp.IdProperty)
                                   .ToArray();
            if (blobsIds is { Length: > 0 })
            {
                // The stopwatch is paused while the dal works, so only time spent in this class
                // counts as processing here.
                stopwatch.Stop();
                var blobs = dal.GetBlobs(blobsIds);
                IncTimesFromDal(dal);
                stopwatch.Start();

                //в блобах не будет НАПРИМЕР для UserNameS потому что oni null
                //null c UserName почему-то не сохраняется в БД
                blobsCache = blobs.ToDictionary(b => b.IdBlob);
            }
        }

        // GetObjectProperty may open further dals for blobs missing from the cache.
        var ret = dalProps.Select(dalProp => GetObjectProperty(dalProp, blobsCache)).ToArray();
        stopwatch.Stop();
        _inProcessingTime.Value += stopwatch.Elapsed;
        return ret;
    }

    private ObjectProperty GetObjectProperty(TblProperties ob, Dictionary<int, TblBlobs>? blobsCache)
    {
        var stopwatch = _inProcessingStopwatch.Value;
        var typeDefinition = (PropertyType) ob.IdTypeProperty;
        if (typeDefinition.IsBlob())
        {
            TblBlobs? blob;
            // A blob missing from the cache is fetched alone. If none exists, a row is created:
            // for PropertyType.Blob with a value in the property row, that value is converted;
            // otherwise the blob is empty and stamped with the current UTC time.
            if (blobsCache == null || !blobsCache.TryGetValue(ob.IdProperty, out blob))
            {
                using var dal = OpenDal();
                stopwatch.Stop();
                blob = dal.GetBlob(ob.IdProperty);
                IncTimesFromDal(dal);
                stopwatch.Start();
                if (blob == null)
                {
                    //если объект таковой уже был, но заблоб не добавился, то надо исправить
                    byte[] arr = Array.Empty<byte>();
                    var time = DateTime.UtcNow;
                    if (ob.PropertyValue != null && typeDefinition == PropertyType.Blob)
                    {
                        arr = PrepareBlobValue(ob.PropertyValue);
                        time = ob.TimeStamp;
                    }

                    stopwatch.Stop();
                    dal.AddBlob(ob.IdProperty, arr, time);
                    IncTimesFromDal(dal);
                    stopwatch.Start();
                    blob = new TblBlobs
                    {
                        BlobValue = arr,
                        TimeStamp = time
                    };
                }
            }

            // Blob properties take their value and timestamp from the blob row and their quality
            // from the property row.
            return new ObjectProperty
            {
                Id = ob.IdProperty,
                DefinitionId = ob.IdTypeProperty,
                OwnerId = ob.IdObjectParent,
                Timestamp = new DateTime(blob.TimeStamp.Ticks, DateTimeKind.Utc),
                Quality = (Quality) ob.Quality,
                Value = blob.BlobValue
            };
        }

        return new ObjectProperty
        {
            Id = ob.IdProperty,
            DefinitionId = ob.IdTypeProperty,
            OwnerId = ob.IdObjectParent,
            Timestamp = new DateTime(ob.TimeStamp.Ticks, DateTimeKind.Utc),
            Quality = (Quality) ob.Quality,
            Value = ob.PropertyValue
        };
    }

    private void CreateAddressSpaceInSqlStep(string script, IDal dal)
    {
        // Splits at each line that starts with GO, in any case, and drops empty pieces. E.g.
        // "A\nGO\nB" runs "A\n" and then "\nB".
        var regex = new Regex("^GO", RegexOptions.Multiline | RegexOptions.IgnoreCase);

        var sqlStatements = regex.Split(script).Where(x => x != string.Empty);

        foreach (var sqlStatement in sqlStatements)
        {
            // Each piece runs and commits in its own transaction; a failing piece is rolled back,
            // logged at debug level and skipped.
            dal.BeginTransaction();

            try
            {
                dal.Exec(sqlStatement);
                dal.CommitTransaction();
            }
            catch (Exception e)
            {
                dal.RollbackTransaction();
                _logger.LogDebug(e, "При выполнении запроса path '{Script}' Line {Line}", script, sqlStatement);
            }
        }
    }

    private void CreateAddressSpaceInPsqlStep(string script, IDal dal)
    {
        // The whole script runs in one transaction, and the dal reloads types after the commit. A
        // failure is rolled back and logged, not rethrown.
        dal.BeginTransaction();

        try
        {
            dal.Exec(script);
            dal.CommitTransaction();
            dal.ReloadTypes();
        }
        catch (Exception e)
        {
            dal.RollbackTransaction();
            _logger.LogError(e, "Сбой при выполнении скрипта");
        }
    }
}
