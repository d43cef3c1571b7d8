/*
 * Stores objects, their properties and the links between them in a SQLite file, calling DbCrud for
 * the queries and Converter to map between argument types and Db rows. The constructor creates or
 * opens the file and builds one DbTransactor that every method uses. Reads go through
 * RunWithoutTransaction, writes go through RunOnTransaction, and Begin/Commit/Rollback drive the
 * transactor's global transaction. Read methods capture their result from the callback and throw
 * NullReferenceException if it stays null. Add methods write new row ids back into the caller's
 * arguments by position, and AddObjects and AddProperties reset those ids to -1 on failure.
 */
namespace Valnevia.Services.Space.StorageLite
{
    using Microsoft.Data.Sqlite;
    using Microsoft.Extensions.Logging;

    using Valnevia.Data.Space;
    using Valnevia.Services.Space.StorageLite.Model;
    using Valnevia.Space.Storage;
    using Valnevia.Space.Storage.SQLite.KeyValue;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class LiteStorage : ISpaceStorage, IReadOnlySpaceStorage, ISpaceStorageTransactor
    {
        private readonly string _pathToSpaceFile;
        private readonly ILogger _logger;
        /// <summary>
        /// One transactor shared by every method here and by each KeyValueStorage handed out, so
        /// all of them reach the same database file through it.
        /// </summary>
        private readonly DbTransactor _transactor;

        public LiteStorage(string pathToSpaceFile, ILogger logger)
        {
            ArgumentException.ThrowIfNullOrEmpty(pathToSpaceFile);
            _pathToSpaceFile = pathToSpaceFile;
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Sets the logger before the file is created or opened and before the transactor is
            // built, so it is in place before any of the SQLite work below.
            Valnevia.Space.Storage.SQLite.LoggerHolder.Set(_logger);
            _logger.LogInformation("Создаю адресное пространство");
            // Creates or opens the file first; the connection creator and transactor below are
            // then built for the same path.
            DbCreator.CreateOrOpenDb(_pathToSpaceFile, logger);
            var dbConnectionFactory = new DbConnectionCreator(_pathToSpaceFile);
            _transactor = new DbTransactor(dbConnectionFactory, logger);
        }

        public KeyValueStorage GetKeyValueStorage()
        {
            // Each call returns a new KeyValueStorage, but every instance shares this object's
            // transactor and logger.
            return new KeyValueStorage(_transactor, _logger);
        }

        public void MakeBackup(string pathToBackupFile)
        {
            try
            {
                _transactor.CreateBackup(pathToBackupFile, true);
            }
            catch (Exception ex)
            {
                // Logs with the target path and rethrows with a bare throw, which keeps the
                // original stack trace; most methods below follow the same log-and-rethrow
                // pattern.
                _logger.LogError(ex, $"Исключение при создании резервной копии в файле {pathToBackupFile}");
                throw;
            }
        }

        /// <summary>
        /// Begin, Commit and Rollback only forward to the transactor; this class keeps no
        /// transaction state of its own.
        /// </summary>
        public void BeginTransaction()
        {
            _transactor.BeginGlobalTransaction();
        }

        public void CommitTransaction()
        {
            _transactor.CommitGlobalTransaction();
        }

        public void RollbackTransaction()
        {
            _transactor.RollbackGlobalTransaction();
        }

        public void CreateAddressSpace()
        {
        }

        public IEnumerable<ObjectInfo> RootObjects()
        {
            try
            {
                _logger.LogTrace("Извлекаю корневые объекты");
                // The result is assigned inside the callback; if the transactor never runs the
                // callback, it stays null and the check below throws NullReferenceException.
                IEnumerable<ObjectInfo>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    // Asks for objects whose parent is -1, the parent value used here for root
                    // objects.
                    var dbObjects = DbCrud.GetObjectsWhoParentIs(connection, -1);
                    result = Converter.ToObjectInfo(dbObjects);
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении корневых объектов");
                throw;
            }
        }

        public void AddObjects(IEnumerable<AddObjectArgs> objects)
        {
            // There is no try/catch at this level: AddObjectsByPreparedCommands logs, resets the
            // out ids and rethrows, and the whole batch runs inside one RunOnTransaction call.
            _transactor.RunOnTransaction(connection =>
            {
               AddObjectsByPreparedCommands(objects, connection);
            });
        }

        public IEnumerable<LinkObjectFullInfo> GetLinks(IEnumerable<int> fromObjectIds, IEnumerable<Relation>? relations = null)
        {
            try
            {
                IEnumerable<LinkObjectFullInfo>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    // GetLinksTo makes the same DbCrud.GetLinks call with false; here the flag is
                    // true, and the converted links are returned unchanged.
                    var dbLinks = DbCrud.GetLinks(connection, fromObjectIds, true);
                    result = Converter.ToLinks(dbLinks);
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении ссылок");
                throw;
            }
        }

        public IEnumerable<LinkObjectFullInfo> GetLinksTo(IEnumerable<int> toObjectIds, IEnumerable<Relation>? relations = null)
        {
            try
            {
                IEnumerable<LinkObjectFullInfo>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    var dbLinks = DbCrud.GetLinks(connection, toObjectIds, false);
                    // ToArray fixes the link instances, so the swaps below change the same objects
                    // that are filtered and returned; re-enumerating a lazy sequence could yield
                    // fresh, unswapped items.
                    var res = Converter.ToLinks(dbLinks).ToArray();
                    // Swaps the ends so that FromId is the queried object and ToId is the object
                    // linking to it. Example: a stored link 3→7, found by GetLinksTo([7]), comes
                    // back with FromId 7 and ToId 3.
                    foreach (var item in res)
                    {
                        var tmp = item.FromId;
                        item.FromId = item.ToId;
                        item.ToId = tmp;
                    }

                    // After the swap, ToId -1 means the stored source was -1, as in the link
                    // CreateLinks writes for an object added with ParentId -1. Such links are
                    // dropped, so an object linked only that way gets an empty result here.
                    result = res.Where(l => l.ToId != -1);
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении ссылок To");
                throw;
            }
        }

        public IEnumerable<ObjectInfo> GetObjects(IEnumerable<int> ids)
        {
            try
            {
                IEnumerable<ObjectInfo>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    var dbObjects = DbCrud.GetObjects(connection, ids);
                    result = Converter.ToObjectInfo(dbObjects);
                });
                return result ?? throw new NullReferenceException();
            }
            catch
            {
                _logger.LogError("Исключение при получении объектов");
                throw;
            }
        }

        public IEnumerable<ObjectProperty> GetProperties(int objectId)
        {
            try
            {
                IEnumerable<ObjectProperty>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    var dbProperties = DbCrud.GetProperties(connection, objectId);
                    result = Converter.ToProperties(dbProperties);
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении свойств");
                throw;
            }
        }

        public IReadOnlyList<ObjectProperty> GetProperties(IEnumerable<int> objectIds)
        {
            try
            {
                IReadOnlyList<ObjectProperty>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    var dbProperties = DbCrud.GetProperties(connection, objectIds);
                    // ToList materializes the properties while the connection callback is still
                    // running, and gives the IReadOnlyList the signature promises.
                    result = Converter.ToProperties(dbProperties).ToList();
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении свойств");
                throw;
            }
        }

        public void LinkObjects(IEnumerable<LinkObjectFullAddArgs> links)
        {
            try
            {
                _transactor.RunOnTransaction(connection =>
                {
                    // Links are inserted one at a time inside one transaction, and each link's
                    // OutId receives the id that DbCrud.InsertLink returns; unlike AddProperties,
                    // OutIds already set are not reset to -1 when a later insert throws.
                    foreach (var link in links)
                    {
                        var dbLink = Converter.ToDbLink(link);
                        link.OutId = DbCrud.InsertLink(connection, dbLink);
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при добавлении ссылок");
                throw;
            }
        }

        public void RemoveObjectsForever(IEnumerable<int> ids)
        {
            try
            {
                _transactor.RunOnTransaction(connection =>
                {
                    // ObtainAllSubObjectsRecursively fills list starting from the given ids, and
                    // only the ids that end up in list are passed to RemoveObjects, on the same
                    // connection.
                    var list = new List<int>();
                    DbCrud.ObtainAllSubObjectsRecursively(connection, ids, list);
                    DbCrud.RemoveObjects(connection, list);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при удалении объектов");
                throw;
            }

        }

        public void UpdateObjects(IEnumerable<UpdateObjectArgs> objects)
        {
            try
            {
                _transactor.RunOnTransaction(_connection =>
                {
                    DbCrud.UpdateObjects(_connection, objects);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при обновлении объектов");
                throw;
            }
        }

        public void UpdateProperties(IEnumerable<UpdatePropertyArgs> properties)
        {
            try
            {
                // Conversion runs before the transaction but inside the try, so conversion errors
                // are logged the same way as database errors.
                var propertiesForUpdate = Converter.ToUpdateProperties(properties);
                _transactor.RunOnTransaction(_connection =>
                {
                    DbCrud.UpdateProperties(_connection, propertiesForUpdate);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при обновлении свойств");
                throw;
            }
        }

        public void AddProperties(IEnumerable<AddPropertyArgs> properties)
        {
            DbProperty[] dbProps;
            try
            {
                // Turned into an array before the transaction, so the same DbProperty instances
                // are both inserted and read afterwards for their RowId.
                dbProps = Converter.ToDbProperties(properties).ToArray();
                _transactor.RunOnTransaction(_connection =>
                {
                    DbCrud.InsertPropertiesByCommandWithParams(_connection, dbProps);
                    // Ids go back by position, so properties must yield the same items in the same
                    // order on this second pass as during conversion. Example: three properties
                    // that got RowIds 10, 11 and 12 receive OutId 10, 11 and 12 in that order.
                    int i = 0;
                    foreach (var item in properties)
                    {
                        item.OutId = (int)dbProps[i++].RowId;
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при добавлении свойств");
                // On any failure every argument's OutId becomes -1, including the ones already
                // assigned inside the callback, so the caller sees no partial ids.
                foreach (var item in properties)
                {
                    item.OutId = -1;
                }
                throw;
            }
        }

        public void RemoveProperties(IEnumerable<int> ids)
        {
            try
            {
                _transactor.RunOnTransaction(connection =>
                {
                    // These are property ids, not the ids of the owning objects.
                    DbCrud.RemovePropertiesByPropertyId(connection, ids);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при удалении свойств");
                throw;
            }
        }

        public IEnumerable<ObjectInfo> GetAliveObjectsByTypes(IEnumerable<int> ids)
        {
            try
            {
                IEnumerable<ObjectInfo>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    var dbObjects = DbCrud.GetObjectsByTypes(connection, ids);
                    // ToArray evaluates the converted objects while the callback still holds the
                    // connection.
                    result = Converter.ToObjectInfo(dbObjects).ToArray();
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении свойств");
                throw;
            }
        }

        public IEnumerable<PropertyHistory> GetPropertiesHistory(IEnumerable<int> propIds)
        {
            return Array.Empty<PropertyHistory>();
        }

        public IEnumerable<PropertyBase> GetPropertiesValues(IEnumerable<int> propsIds, bool getHistory)
        {
            try
            {
                IEnumerable<PropertyBase>? result = null;
                _transactor.RunWithoutTransaction(connection =>
                {
                    // Looks properties up by their own ids, not by their owning object.
                    var dbProperties = DbCrud.GetPropertiesByPropertyId(connection, propsIds);
                    result = Converter.ToProperties(dbProperties);
                });
                return result ?? throw new NullReferenceException();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении свойств");
                throw;
            }
        }

        public void RemoveLinksForever(IEnumerable<int> links)
        {
            // The link rows are read first, outside any transaction, because their To ids are
            // still needed after the rows are deleted.
            IReadOnlyList<DbLink>? dbLinks = null;
            try
            {
                _transactor.RunWithoutTransaction(connection =>
                {
                    dbLinks = DbCrud.GetLinksByLinkIds(connection, links);
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при получении ссылок");
                throw;
            }
            if (dbLinks is null)
            {
                throw new NullReferenceException();
            }
            // The link rows go first; a target object is then removed only if no link points to it
            // any more, so objects still reached from elsewhere survive. Each candidate costs its
            // own GetLinksTo query.
            _transactor.RunOnTransaction(connection => DbCrud.RemoveLinks(connection, dbLinks.Select(l => (int)l.Id).ToArray()));
            // GetObjects runs here, after the links are gone, while the Where filter is lazy, so
            // its GetLinksTo calls run only when ToArray enumerates it. Example: object 7 is
            // linked from 3 and from -1; once 3→7 is removed, GetLinksTo([7]) drops the -1 link,
            // returns nothing, and 7 is removed.
            var toObjects = GetObjects(dbLinks.Select(l => (int)l.To))
                .Where(o =>
                    GetLinksTo(new[] { o.Id })
                    .Count() == 0
                );
            var toRemove = toObjects.Select(o => o.Id).ToArray();
            // Removal goes through RemoveObjectsForever, so the subtrees of the removed targets go
            // too.
            RemoveObjectsForever(toRemove);
        }

        public IEnumerable<ObjectInfo> GetObjectsByTypes(IEnumerable<int> ids)
        {
            return GetAliveObjectsByTypes(ids);
        }

        /// <summary>
        /// Both timing properties return a fixed one second, not a measured time.
        /// </summary>
        public TimeSpan ThreadLocalInProcessingTime => TimeSpan.FromSeconds(1);

        public TimeSpan ThreadLocalInSqlTime => TimeSpan.FromSeconds(1);

        /// <summary>
        /// Order matters: CreateObjects fills each OutId, which CreateProperties uses as the owning
        /// object id and CreateLinks uses as the link target. objects is enumerated several times,
        /// so it must yield the same items in the same order each time.
        /// </summary>
        private void AddObjectsByPreparedCommands(IEnumerable<AddObjectArgs> objects, SqliteConnection connection)
        {
            try
            {
                CreateObjects(objects, connection);
                CreateProperties(objects, connection);
                CreateLinks(objects, connection);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Исключение при добавлении объекта");
                // Every object's OutId and OutLinkId, and each of its properties' OutId, is set to
                // -1 before rethrowing, so no argument keeps an id from the failed batch.
                foreach (var item in objects)
                {
                    item.OutId = -1;
                    item.OutLinkId = -1;
                    foreach (var prop in item.Properties)
                    {
                        prop.OutId = -1;
                    }
                }
                throw;
            }
        }

        private void CreateLinks(IEnumerable<AddObjectArgs> objects, SqliteConnection connection)
        {
            // Each added object gets exactly one link, from its ParentId to its newly set OutId.
            var links = objects.Select(o => Converter.ToDbLink(o.ParentId, o.OutId)).ToArray();
            DbCrud.InsertLinksByCommandWithParams(connection, links);
            CopyIds(links, objects);
        }

        /// <summary>
        /// dbLinks[i] belongs to the i-th object, because both come from the same ordered objects
        /// sequence.
        /// </summary>
        private void CopyIds(DbLink[] dbLinks, IEnumerable<AddObjectArgs> objects)
        {
            int i = 0;
            foreach (var domainObject in objects)
            {
                domainObject.OutLinkId = (int)dbLinks[i++].Id;
            }
        }

        private void CreateProperties(IEnumerable<AddObjectArgs> objects, SqliteConnection connection)
        {
            var allProperties = GetAllDbProperties(objects).ToArray();
            DbCrud.InsertPropertiesByCommandWithParams(connection, allProperties);
            // Properties are flattened in object order, then in each object's own order, and
            // SelectMany over o.Properties walks them the same way. Example: object A with p1 and
            // p2 plus object B with p3 gives [p1, p2, p3], and their RowIds go back to p1, p2 and
            // p3.
            CopyIds(allProperties, objects.SelectMany(o => o.Properties));
        }

        /// <summary>
        /// The copy is positional; if properties yields more items than dbProperties holds,
        /// indexing throws IndexOutOfRangeException.
        /// </summary>
        private void CopyIds(DbProperty[] dbProperties, IEnumerable<PropertyArgs> properties)
        {
            int i = 0;
            foreach (var domainObject in properties)
            {
                domainObject.OutId = (int)dbProperties[i++].RowId;
            }
        }

        private IEnumerable<DbProperty> GetAllDbProperties(IEnumerable<AddObjectArgs> objects)
        {
            // Reads o.OutId, so the owner id is only correct after CreateObjects has set it.
            return objects.SelectMany(o => Converter.ToDbProperties(o.Properties, o.OutId));
        }

        private void CreateObjects(IEnumerable<AddObjectArgs> objects, SqliteConnection connection)
        {
            // ToArray keeps the converted rows, so CopyIds reads RowId from the same instances the
            // insert was given.
            var objs = objects.Select(Converter.ToDbObject).ToArray();
            DbCrud.InsertDbObjectByCommandWithParams(connection, objs);
            CopyIds(objs, objects);
        }

        private void CopyIds(DbObject[] dbObjects, IEnumerable<AddObjectArgs> objects)
        {
            int i = 0;
            foreach (var addObject in objects)
            {
                addObject.OutId = (int)dbObjects[i++].RowId;
            }
        }
    }
}
