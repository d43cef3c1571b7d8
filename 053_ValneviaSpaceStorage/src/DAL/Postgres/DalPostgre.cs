/*
 * Provides the PostgreSQL data-access layer over one Npgsql connection. It covers objects, links
 * with time-bounded installation intervals, typed properties with their history, dictionary types
 * and measurements. Most methods either run plain SQL against the em_objects or em_measures
 * schemas or call a server-side function there. Parameters are passed to Dapper as anonymous
 * objects, and the returned row models are mapped back to Tbl* types by the private static
 * converters further down. Property values pass through ValueEncoder on the way in and are decoded
 * with their stored value type on the way out. Written timestamps and time filters go through
 * AsUtc or UtcDateTime first. The connection is released by Dispose. BeginTransaction stores the
 * transaction so that CommitTransaction or RollbackTransaction can finish it later.
 */
using Dapper;
using static Valnevia.Space.Storage.DAL.DbObjects;
using Microsoft.Extensions.Logging;
using Valnevia.Data.DateTimes;
using Valnevia.Data.Space;
using Valnevia.Space.Storage.DAL.Postgres.Models.Links;
using Valnevia.Space.Storage.DAL.Postgres.Models.Measures;
using Valnevia.Space.Storage.DAL.Postgres.Models.Objects;
using Valnevia.Space.Storage.DAL.Postgres.Models.Properties;
using Valnevia.Utils.Extensions;
using Npgsql;
using Valnevia.Space.Storage.DAL.Postgres;
using System.Data;
using System.Data.Common;
using Valnevia.Space.Storage;
using Valnevia.Space.Storage.DAL.Postgres.Models;

namespace Valnevia.Space.Storage.DAL.Postgres
{
    using ObjectData = Models.Objects.ObjectData;
    /// <summary>
    /// Реализация <see cref="IDal"/> для работы с PostgreSql.
    /// </summary>
    internal class DalPostgre : IDal
    {
        /// <summary>
        /// Соединение с базой данных.
        /// </summary>
        private readonly NpgsqlConnection _dbConnection;

        /// <summary>
        /// Экземпляр класса для записи логов.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Признак: были ли вызваны освобождающие ресурсы методы.
        /// </summary>
        private bool _disposedValue;

        /// <summary>
        /// Транзакция.
        /// </summary>
        private NpgsqlTransaction? _transaction;

        /// <summary>
        /// Создает экземпляр класса-метода доступа к данным работающую
        /// с PostgreSql.
        /// </summary>
        /// <param name="dbConnection">Соединение с базой данных.</param>
        /// <param name="logger">Экземпляр класса для записи логов.</param>
        public DalPostgre(NpgsqlConnection dbConnection, ILogger logger)
        {
            // The connection is taken as given and not opened here; from now on Dispose is what
            // releases it.
            _dbConnection = dbConnection;
            _logger = logger;
        }

        #region IDALObjects Members
        /// <summary>
        /// Asks Npgsql to reload its cached database type information for this connection, so types
        /// created in the database after the connection opened become known to the driver.
        /// </summary>
        public void ReloadTypes() => _dbConnection.ReloadTypes();
        
        /// <inheritdoc/>
        public void FillDicTables(ISpaceDictionary dictionary)
        {
            // Object types are filled first. Every dictionary entry, including measure types, gets
            // a row in DicObjectTypes, while only MeasureType entries also go to DicMeasureTypes.
            FillDicObjectTypes(dictionary);
            FillDicMeasureTypes(dictionary);
        }

        /// <inheritdoc/>
        public long GetObjectsCount()
        {
            // No filter is applied, so rows marked IsDeleted are counted too. PostgreSQL returns
            // COUNT as bigint, hence the long result.
            const string GetCount = "SELECT COUNT(*) FROM em_objects.\"Objects\"";
            return _dbConnection.ExecuteScalar<long>(GetCount);
        }

        /// <inheritdoc/>
        public void AddBlob(int idBlob, byte[] value, DateTime timestamp)
        {
            
        }

        /// <inheritdoc/>
        public void AddBlobs(IEnumerable<TblBlobs> blobsInfos)
        {

        }

        /// <inheritdoc/>
        public void AddHistoryProperty(TblHistoryChangeProperties historyChangeProperties)
        {
            // Encode yields the database form of the value together with its value type code. Both
            // are stored so that GetPropertiesHistory can decode the value back with the same
            // type.
            var valueInfo = ValueEncoder.Encode(historyChangeProperties.PropertyValue);
            const string AddHistory = "INSERT INTO em_objects.\"PropertiesHistory\" " +
                "(\"PropertyId\", \"Value\", \"ValueType\", \"Quality\", \"Timestamp\") " +
                "VALUES(@id, @value, @valueType, @quality, @timestamp)";
            // The timestamp goes through AsUtc, so this row shares its time base with the rows
            // UpdatePropertyHistory later matches by exact Timestamp.
            _dbConnection.Execute(AddHistory, new
            {
                id = historyChangeProperties.IdProperty,
                value = valueInfo.encodedValue,
                valueType = valueInfo.dbType,
                quality = historyChangeProperties.Quality,
                timestamp = historyChangeProperties.TimeStamp.AsUtc()
            });
        }

        /// <inheritdoc/>
        public int[] AddLinkObjects(IEnumerable<TblLinkObjects> linkObjects)
        {
            // All links go to the AddLinks function as one list parameter, and the ids it returns
            // are collected in the order the rows arrive. ToNewLinkData requires each link's type
            // id to be set.
            return _dbConnection.Query<int>(
                    "SELECT * FROM em_objects.\"AddLinks\"(@items)",
                    new { items = linkObjects.Select(ToNewLinkData).ToList() })
                .ToArray();
        }

        /// <inheritdoc/>
        public void AddLinkObjectsTime(TblLinkObjectsTime linkObjectsTime)
        {
            // The single-item overload wraps its argument in an array so that both overloads go
            // through one AddLinksTimes call.
            AddLinkObjectsTime(new[] { linkObjectsTime });
        }

        /// <inheritdoc/>
        public void AddLinkObjectsTime(IEnumerable<TblLinkObjectsTime> linkObjectsTime)
        {
            // Each interval is converted by ToLinkTimeData. An interval without an uninstall time
            // is sent with DateTime.MinValue as its end.
            _dbConnection.Execute(
                "SELECT em_objects.\"AddLinksTimes\"(@items)",
                new { items = linkObjectsTime.Select(ToLinkTimeData).ToList() });
        }

        /// <inheritdoc/>
        public int[] AddObjects(IEnumerable<TblObjects> objectInfos)
        {
            // ToList materialises the input once, so its Count can size the result array and the
            // source is not enumerated twice.
            var args = objectInfos.Select(i => new NewObjectData(i.IdTypeObject, i.ObjectName, i.IdGlobal)).ToList();

            using var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = "SELECT * FROM em_objects.\"AddObjects\"(@items)";
            // The whole list travels as a single parameter, and the function yields one row per
            // created object.
            cmd.Parameters.Add(new NpgsqlParameter { ParameterName = "items", Value = args });

            using var reader = cmd.ExecuteReader();
            // The array is sized by the input count and each row read fills the next slot. If
            // fewer rows come back, the trailing slots stay 0; more rows than inputs would raise
            // IndexOutOfRangeException.
            var ids = new int[args.Count];
            for (int pos = 0; reader.Read(); ++pos)
            {
                // Ordinal 0 is the first column of each row returned by AddObjects, read as the
                // new object's int id.
                ids[pos] = reader.GetInt32(0);
            }

            return ids;
        }

        /// <inheritdoc/>
        public int[] AddProperties(IEnumerable<TblProperties> property)
        {
            // Follows the same pattern as AddObjects. Each property is encoded by
            // ToNewPropertyData, and the ids returned by AddProperties fill an array sized to the
            // input count.
            var args = property.Select(ToNewPropertyData).ToList();

            using var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = "SELECT * FROM em_objects.\"AddProperties\"(@items)";
            cmd.Parameters.Add(new NpgsqlParameter { ParameterName = "items", Value = args });

            using var reader = cmd.ExecuteReader();
            var ids = new int[args.Count];
            for (int pos = 0; reader.Read(); ++pos)
            {
                ids[pos] = reader.GetInt32(0);
            }

            return ids;
        }

        /// <inheritdoc/>
        public void BeginTransaction()
        {
            // The transaction is kept in a field so CommitTransaction and RollbackTransaction can
            // reach it. A later call overwrites the stored reference.
            _transaction = _dbConnection.BeginTransaction();
        }

        /// <inheritdoc/>
        public void ClearBlobs()
        {

        }

        /// <inheritdoc/>
        public void ClearLinks()
        {
            // Removes every row of Links without a filter. ExecuteScalar only runs the statement
            // here, and its result is discarded.
            _dbConnection.ExecuteScalar("DELETE FROM em_objects.\"Links\"");
        }

        /// <inheritdoc/>
        public void ClearObjects()
        {
            // Removes every object row, including those only marked as deleted.
            _dbConnection.ExecuteScalar("DELETE FROM em_objects.\"Objects\"");
        }

        /// <inheritdoc/>
        public void CloseSession()
        {
            
        }

        /// <inheritdoc/>
        public void CommitTransaction()
        {
            // The null-conditional call makes this a no-op when BeginTransaction was never called.
            // The field is not cleared afterwards, so it keeps pointing at the finished
            // transaction.
            _transaction?.Commit();
        }

        /// <inheritdoc/>
        public void DeactivateObject(int id, DateTime timeDeleted)
        {
            // This is a soft delete: the row stays and is only marked with a time.
            // GetDeletedObjects can still find it, while RemoveObjectsForever removes it for real.
            const string Deactivate = "UPDATE em_objects.\"Objects\" SET \"IsDeleted\" = true, " +
                "\"TimeDeleted\" = @time WHERE \"Id\" = @id";
            
            // Dapper binds by name, so the anonymous members time and id must match @time and @id
            // in the SQL text.
            _dbConnection.Execute(Deactivate, new { time = timeDeleted.AsUtc(), id });
        }

        /// <inheritdoc/>
        public void Exec(string query)
        {
            // Runs the given SQL text as it is, with no parameters, and discards the affected-row
            // count.
            using var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = query;
            cmd.ExecuteNonQuery();
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetAllLinks()
        {
            const string AllLinks = "SELECT * FROM em_objects.\"Links\"";
            // Dapper buffers the rows by default. The ToTblLink conversion is deferred and runs on
            // each enumeration of the result.
            return _dbConnection
                .Query<LinkData>(AllLinks)
                .Select(ToTblLink);
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjectsTime> GetAllLinksHistory()
        {
            // Returns every installation interval of every link, unsorted.
            const string LinksHistory = "SELECT * FROM em_objects.\"LinksTimes\"";
            return _dbConnection
                .Query<LinkTimeData>(LinksHistory)
                .Select(ToTblLinkObjectsTime);
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetAllObjects()
        {
            // Returns all objects, including those marked as deleted.
            const string AllObjects = "SELECT * FROM em_objects.\"Objects\"";
            return _dbConnection
                .Query<ObjectData>(AllObjects)
                .Select(ToTblObject);
        }

        /// <inheritdoc/>
        public IEnumerable<TblProperties> GetAllProperties()
        {
            // Unlike the other GetAll methods, the result is materialised with ToList, so every
            // value is decoded once, right here.
            const string AllProperties = "SELECT * FROM em_objects.\"Properties\"";
            return _dbConnection
                .Query<PropertyData>(AllProperties)
                .Select(ToTblProperty)
                .ToList();
        }

        /// <inheritdoc/>
        public TblBlobs? GetBlob(int idBlob)
        {
            // Delegates to GetBlobs and yields null when no property row has this id.
            return GetBlobs(new[] { idBlob }).FirstOrDefault();
        }

        /// <inheritdoc/>
        public IEnumerable<TblBlobs> GetBlobs(IEnumerable<int> idBlobs)
        {
            // Blobs are read as ordinary property rows by id. The decoded value is cast with as,
            // so a value that is not a byte array ends up as a null Value in the TblBlobs.
            return GetPropertiesByIds(idBlobs)
                .Select(p => new TblBlobs(p.IdProperty, (p.PropertyValue as byte[])!, p.TimeStamp));
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetDeletedObjects(IEnumerable<int> ids)
        {
            // Both conditions must hold, so an id in the list whose row is not marked deleted is
            // left out of the result.
            const string DeletedObjs = "SELECT * FROM em_objects.\"Objects\" " +
                "WHERE \"IsDeleted\" AND \"Id\" = ANY(@ids)";
            return _dbConnection
                .Query<ObjectData>(DeletedObjs, new { ids = ids.AsReadOnlyList() })
                .Select(ToTblObject)
                .ToList();
        }

        /// <inheritdoc/>
        public TblLinkObjects? GetLinkByIdLink(int linkId)
        {
            // Yields null when no link has this id.
            const string LinkById = "SELECT * FROM em_objects.\"Links\" WHERE \"Id\" = @id";
            return _dbConnection
                .Query<LinkData>(LinkById, new { id = linkId })
                .Select(ToTblLink)
                .FirstOrDefault();
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetLinks(int fromId, int toId)
        {
            // Both ends must match in direction, so a link from 5 to 7 is not found by GetLinks(7,
            // 5).
            const string LinksByFromTo = "SELECT * FROM em_objects.\"Links\" WHERE \"IdFrom\" = @fromId AND" +
                " \"IdTo\" = @toId";
            return _dbConnection
                .Query<LinkData>(LinksByFromTo, new { fromId, toId })
                .Select(ToTblLink);
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetLinks(int objectId, bool bFromObject)
        {
            // true selects the links leaving the object (IdFrom); false selects the links arriving
            // at it (IdTo).
            if (bFromObject)
            {
                const string LinkFromObj = "SELECT * FROM em_objects.\"Links\" WHERE \"IdFrom\" = @id";
                return _dbConnection
                    .Query<LinkData>(LinkFromObj, new { id = objectId })
                    .Select(ToTblLink);
            }
            else
            {
                const string LinkToObj = "SELECT * FROM em_objects.\"Links\" WHERE \"IdTo\" = @id";
                return _dbConnection
                    .Query<LinkData>(LinkToObj, new { id = objectId })
                    .Select(ToTblLink);
            }
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetLinksByLinkIds(IEnumerable<int> linkIds)
        {
            // An empty id list matches no rows, because ANY over an empty array is false.
            const string LinksByIds = "SELECT * FROM em_objects.\"Links\" WHERE \"Id\" = ANY(@ids)";
            return _dbConnection
                .Query<LinkData>(LinksByIds, new { ids = linkIds.AsReadOnlyList() })
                .Select(ToTblLink);
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjectMeasureType> GetObjectsMeasureTypes(IEnumerable<int> objectsIds)
        {
            // DISTINCT keeps one row per object and measure type even when several channels share
            // that pair. The aliases produce the column names ObjectId and TypeId that Dapper maps
            // onto TblObjectMeasureType.
            const string MeasureTypes = "SELECT DISTINCT \"ObjectId\" as \"ObjectId\", \"Type\" as \"TypeId\" FROM em_measures.\"MeasureChannels\" " +
                                                    "WHERE \"ObjectId\" = ANY(@ids)";
            return _dbConnection.Query<TblObjectMeasureType>(MeasureTypes,new{ids = objectsIds.AsReadOnlyList() });
        }

        /// <inheritdoc/>
        public Dictionary<int, TblLinkObjectsTime[]> GetLinksHistory(IEnumerable<int> links)
        {
            // Rows are grouped per link, and each group is sorted by TimeInstall, newest first;
            // installs at 10:00 and 12:00 give [12:00, 10:00]. Links with no history rows get no
            // dictionary key at all.
            const string LinksHistory = "SELECT * FROM em_objects.\"LinksTimes\" WHERE \"LinkId\" = ANY(@linksIds) " +
                "ORDER BY \"LinkId\", \"FromTime\" DESC";
            return _dbConnection
                .Query<LinkTimeData>(LinksHistory, new { linksIds = links.AsReadOnlyList() })
                .Select(ToTblLinkObjectsTime)
                .GroupBy(l => l.IdLinkObjects)
                .ToDictionary(g => g.Key, g => g.OrderByDescending(l => l.TimeInstall).ToArray());
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<int> objectIds, IEnumerable<int>? relations, bool bFromObject)
        {
            if (bFromObject)
            {
                // A null or empty relations list means no filter on link type. Otherwise only
                // links whose TypeId appears in the list are returned.
                if (relations != null && relations.Any())
                {
                    const string LinksByFromType = "SELECT * FROM em_objects.\"Links\" WHERE \"IdFrom\" = ANY(@fromIds) " +
                        "AND \"TypeId\" = ANY(@typeIds)";
                    return _dbConnection
                        .Query<LinkData>(LinksByFromType, new
                        {
                            fromIds = objectIds.AsReadOnlyList(),
                            typeIds = relations.AsReadOnlyList()
                        })
                        .Select(ToTblLink);
                }
                else
                {
                    const string LinksByFrom = "SELECT * FROM em_objects.\"Links\" WHERE \"IdFrom\" = ANY(@fromIds)";
                    return _dbConnection
                        .Query<LinkData>(LinksByFrom, new { fromIds = objectIds.AsReadOnlyList() })
                        .Select(ToTblLink);
                }
            }
            else
            {
                // This branch mirrors the one above, but matches the objects against IdTo instead
                // of IdFrom.
                if (relations != null && relations.Any())
                {
                    const string LinksByToType = "SELECT * FROM em_objects.\"Links\" WHERE \"IdTo\" = ANY(@toIds) " +
                        "AND \"TypeId\" = ANY(@typeIds)";
                    return _dbConnection
                        .Query<LinkData>(LinksByToType, new
                        {
                            toIds = objectIds.AsReadOnlyList(),
                            typeIds = relations.AsReadOnlyList()
                        })
                        .Select(ToTblLink);
                }
                else
                {
                    const string LinksByTo = "SELECT * FROM em_objects.\"Links\" WHERE \"IdTo\" = ANY(@toIds)";
                    return _dbConnection
                        .Query<LinkData>(LinksByTo, new { toIds = objectIds.AsReadOnlyList() })
                        .Select(ToTblLink);
                }
            }
        }

        /// <inheritdoc/>
        public IEnumerable<TblLinkObjects> GetLinksMany(IEnumerable<(int fromObjectId, int toObjectId)> objectsFromAndToIds)
        {
            // Each (from, to) pair is packed into a NewLinkData with type id 0, so the list has
            // the composite shape that GetLinksByFromTo takes as its argument.
            const string LinksByFromTo = "SELECT * FROM em_objects.\"GetLinksByFromTo\"(@ids)";
            return _dbConnection
                .Query<LinkData>(LinksByFromTo, new
                {
                    ids = objectsFromAndToIds.Select(id => new NewLinkData(0, id.fromObjectId, id.toObjectId)).ToList()
                })
                .Select(ToTblLink);
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetObjects(IEnumerable<int> ids)
        {
            // An empty id list matches no rows, and deleted objects are not excluded.
            const string ObjectsByIds = "SELECT * FROM em_objects.\"Objects\" WHERE \"Id\" = ANY(@ids)";
            return _dbConnection
                .Query<ObjectData>(ObjectsByIds, new { ids = ids.AsReadOnlyList() })
                .Select(ToTblObject);
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetObjects(IEnumerable<Guid> globalIds)
        {
            // Looks objects up by their GlobalId Guid rather than by the integer Id.
            const string ObjectsByGlobalIds = "SELECT * FROM em_objects.\"Objects\" WHERE \"GlobalId\" = ANY(@ids)";
            return _dbConnection
                .Query<ObjectData>(ObjectsByGlobalIds, new { ids = globalIds.AsReadOnlyList() })
                .Select(ToTblObject);
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetObjectsByType(IEnumerable<int> ids)
        {
            // Despite the parameter name, these values are object type ids and are matched against
            // TypeId.
            const string QueryByType = "SELECT * FROM em_objects.\"Objects\" WHERE \"TypeId\" = ANY(@ids)";
            return _dbConnection
                .Query<ObjectData>(QueryByType, new { ids = ids.AsReadOnlyList() })
                .Select(ToTblObject);
        }

        /// <inheritdoc/>
        public IEnumerable<TblProperties> GetProperties(int objectId)
        {
            // The single-id overload delegates to the batch method, which returns a list.
            return GetProperties(new[] { objectId });
        }

        /// <inheritdoc/>
        public IReadOnlyList<TblProperties> GetProperties(IEnumerable<int> objectsIds)
        {
            // The ORDER BY places all properties of one object together, sorted by property type
            // inside that object.
            const string PropertiesByObjIds = "SELECT * FROM em_objects.\"Properties\" " +
                "WHERE \"ObjectId\" = ANY(@ids) ORDER BY \"ObjectId\", \"TypeId\"";
            return _dbConnection
                .Query<PropertyData>(PropertiesByObjIds, new { ids = objectsIds.AsReadOnlyList() })
                .Select(ToTblProperty)
                .ToList();
        }

        /// <summary>
        /// Looks up property rows by their own ids, with no ordering. GetBlobs is built on this
        /// method.
        /// </summary>
        public IEnumerable<TblProperties> GetPropertiesByIds(IEnumerable<int> propsIds)
        {
            const string PropertiesByIds = "SELECT * FROM em_objects.\"Properties\" " +
                "WHERE \"Id\" = ANY(@ids)";
            return _dbConnection
                .Query<PropertyData>(PropertiesByIds, new { ids = propsIds.AsReadOnlyList() })
                .Select(ToTblProperty);
        }

        /// <inheritdoc/>
        public IEnumerable<TblHistoryChangeProperties> GetPropertiesHistory(IEnumerable<int> propsIds)
        {
            // Rows come out newest first within each property: for one property stamped 09:00 and
            // 11:00, the 11:00 row comes first.
            const string PropertyHistoryByIds = "SELECT * FROM em_objects.\"PropertiesHistory\" " +
                "WHERE \"PropertyId\" = ANY(@ids) ORDER BY \"PropertyId\", \"Timestamp\" DESC";
            return _dbConnection
                .Query<PropertyHistoryData>(PropertyHistoryByIds, new { ids = propsIds.AsReadOnlyList() })
                .Select(ToTblHistoryChangeProperties);
        }

        /// <inheritdoc/>
        public IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds)
        {
            // Thanks to DISTINCT, several properties of one object yield that object's id only
            // once.
            const string OwnersByPropsIds = "SELECT DISTINCT \"ObjectId\" " +
                "FROM em_objects.\"Properties\" WHERE \"Id\" = ANY(@ids)";
            return _dbConnection.Query<int>(OwnersByPropsIds, new { ids = propertiesIds.AsReadOnlyList() }).ToList();
        }

        /// <inheritdoc/>
        public TblProperties? GetPropertyByType(int objectId, int propertyType)
        {
            // Yields null when no row matches. When several rows match, FirstOrDefault takes the
            // first one returned.
            const string PropertyByType = "SELECT * FROM em_objects.\"Properties\" " +
                "WHERE \"TypeId\" = @typeid And \"ObjectId\" = @ownerId";
            return _dbConnection
                .Query<PropertyData>(PropertyByType, new { typeid = propertyType, ownerId = objectId })
                .Select(ToTblProperty)
                .FirstOrDefault();
        }

        /// <inheritdoc/>
        public IEnumerable<TblObjects> GetRoots()
        {
            // A root is any object that no link row points to through IdTo. Link intervals in
            // LinksTimes are not considered, and deleted objects are included.
            const string RootObjects = "SELECT * FROM em_objects.\"Objects\" as o WHERE NOT EXISTS " +
                "(SELECT 1 FROM em_objects.\"Links\" as l where l.\"IdTo\" = o.\"Id\")";
            return _dbConnection
                .Query<ObjectData>(RootObjects)
                .Select(ToTblObject);
        }

        /// <inheritdoc/>
        public int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what)
        {
            // Each key is a property id plus a UTC timestamp, so that the function can match the
            // exact history row.
            var items = what.Select(w => new IdWithTimestamp(w.Id, w.Timestamp.UtcDateTime)).ToList();
            const string DeletePropsHist = "SELECT * FROM em_objects.\"RemovePropertiesHistory\"(@items)";
            _dbConnection.Execute(DeletePropsHist, new { items });
            // The returned number is the count of items sent, not a count reported by the
            // database.
            return items.Count;
        }

        /// <inheritdoc/>
        public void RemoveLinksForever(IEnumerable<int> linksIds)
        {
            // Hard delete of the link rows themselves, by link id.
            const string DeleteLink = "DELETE FROM em_objects.\"Links\" WHERE \"Id\" = ANY(@ids)";
            _dbConnection.Execute(DeleteLink, new { ids = linksIds.AsReadOnlyList() });
        }

        /// <inheritdoc/>
        public int RemoveLinkTimes(params LinkObjectTimeArgs[] times)
        {
            // Each key is a link id plus its install time converted to UTC.
            const string DeleteTime = "SELECT * FROM em_objects.\"RemoveLinksTimes\"(@items)";
            _dbConnection.Execute(DeleteTime, new
            {
                items = times
                    .Select(t => new IdWithTimestamp(t.LinkId, t.TimeInstall.AsUtc())).ToList()
            });
            // Returns the number of requested entries, not the number of rows the function
            // actually removed.
            return times.Length;
        }

        /// <inheritdoc/>
        public void RemoveObjectForever(int id)
        {
            // Wraps the single id in an array and uses the batch delete.
            RemoveObjectsForever(new[] { id });
        }

        /// <inheritdoc/>
        public void RemoveObjectsForever(IEnumerable<int> ids)
        {
            // Hard delete, as opposed to DeactivateObject, which only marks the row.
            const string DeleteObjs = "DELETE FROM em_objects.\"Objects\" WHERE \"Id\" = ANY(@ids)";
            _dbConnection.Execute(DeleteObjs, new { ids = ids.AsReadOnlyList() });
        }

        /// <inheritdoc/>
        public void RemoveProperties(IEnumerable<int> ids)
        {
            // Deletes property rows by their own ids, not by their owner object.
            const string DeleteProps = "DELETE FROM em_objects.\"Properties\" WHERE \"Id\" = ANY(@ids)";
            _dbConnection.Execute(DeleteProps, new { ids = ids.AsReadOnlyList() });
        }

        /// <inheritdoc/>
        public void RollbackTransaction()
        {
            // A no-op when no transaction was begun.
            _transaction?.Rollback();
        }

        /// <inheritdoc/>
        public void UninstallLink(int idLink, DateTime timeUninstall)
        {
            // Wraps the single link id in a list and closes its open interval through the batch
            // method.
            UninstallLinks(new List<int> { idLink }, timeUninstall);
        }

        public void UninstallLinks(List<int> linksIds, DateTime uninstallTime)
        {
            // Only intervals that are still open (ToTime IS NULL) get the end time. Intervals
            // already closed keep their ToTime.
            const string UpdateLink = "UPDATE em_objects.\"LinksTimes\" SET \"ToTime\" = @toTime WHERE " +
                "\"LinkId\" = ANY(@ids) AND \"ToTime\" IS NULL";
            _dbConnection.Execute(UpdateLink, new
            {
                toTime = uninstallTime.AsUtc(),
                ids = linksIds
            });
        }

        /// <inheritdoc/>
        public void UpdateBlob(int idBlob, byte[] value, DateTime timestamp, bool isHist)
        {
            // With isHist false, the current property row with this id gets the new value and
            // timestamp. With isHist true, the history row at exactly this timestamp is rewritten,
            // keeping the same timestamp and setting quality to 0.
            if (!isHist)
            {
                const string UpdateBlob = "UPDATE em_objects.\"Properties\" SET \"Value\" = @value, " +
                    "\"ValueType\" = @valueType, \"Timestamp\" = @timestamp WHERE \"Id\" = @id";
                var valueInfo = ValueEncoder.Encode(value);
                _dbConnection.Execute(UpdateBlob, new
                {
                    id = idBlob,
                    value = valueInfo.encodedValue,
                    valueType = (int)valueInfo.dbType,
                    timestamp = timestamp.AsUtc()
                });
            }
            else
            {
                UpdatePropertyHistory(idBlob, timestamp, value, 0, timestamp);
            }
        }

        /// <inheritdoc/>
        public int UpdateBlobProperties(IReadOnlyList<PropertyBlobUpdate> blobProperties)
        {
            // ToLookup splits the updates into history entries (true) and current values (false).
            // An absent key yields an empty sequence, so both Any checks work even when one side
            // has no items.
            var groups = blobProperties.ToLookup(b => b.ToHistory);

            if (groups[true].Any())
            {
                // History entries are added as new rows in a single AddPropertiesHistory call.
                _dbConnection.Execute("SELECT * FROM em_objects.\"AddPropertiesHistory\"(@items)",
                    new { items = groups[true].Select(ToNewPropertyData).ToList() });
            }
            if (groups[false].Any())
            {
                // Current-value updates are rebuilt as TblProperties with id 0. The id is not
                // among the fields ToNewPropertyData sends to UpdateProperties.
                UpdateProperties(groups[false]
                    .Select(b => new TblProperties(0, b.PropertyType, b.ObjectId, b.PropertyValue, b.Timestamp, b.Quality)));
            }

            // Returns 0 whatever was written.
            return 0;
        }

        /// <inheritdoc/>
        public void UpdateLinkHistory(LinkObjectUpdateArgs linkObjectUpdateArgs)
        {
            // The capacity of 3 matches the three columns that may be changed.
            var updates = new List<(string col, string val)>(3);
            // Only the columns with something to change enter SET. For example, NewCoef set
            // together with ChangeTimeUninstall true gives SET "Coef" = @coef, "ToTime" =
            // @newToTime.
            if (linkObjectUpdateArgs.NewCoef != null)
            {
                updates.Add(("\"Coef\"", "@coef"));
            }
            if (linkObjectUpdateArgs.NewTimeInstall != null)
            {
                updates.Add(("\"FromTime\"", "@newFromTime"));
            }
            // The flag, not the value, decides whether ToTime is written. A null NewTimeUninstall
            // with the flag set writes NULL, which leaves the interval open.
            if (linkObjectUpdateArgs.ChangeTimeUninstall)
            {
                updates.Add(("\"ToTime\"", "@newToTime"));
            }

            // Only the fixed column and parameter literals above are joined into the SQL text; the
            // values travel as parameters. The target row is found by link id and its current
            // install time in UTC.
            _dbConnection.Execute(
                "UPDATE em_objects.\"LinksTimes\" SET " +
                    string.Join(", ", updates.Select(u => u.col + " = " + u.val)) + " WHERE " +
                    "\"LinkId\" = @id AND \"FromTime\" = @fromTime",
                new
                {
                    id = linkObjectUpdateArgs.LinkId,
                    fromTime = linkObjectUpdateArgs.TimeInstall?.AsUtc(),
                    newFromTime = linkObjectUpdateArgs.NewTimeInstall?.AsUtc(),
                    newToTime = linkObjectUpdateArgs.NewTimeUninstall?.AsUtc(),
                    coef = linkObjectUpdateArgs.NewCoef
                });
        }

        /// <inheritdoc/>
        public void UpdateObject(int idObject, string newName)
        {
            // Renames one object by its id. Deleted objects can be renamed too.
            const string Updateobj = "UPDATE em_objects.\"Objects\" SET \"Name\" = @name WHERE \"Id\" = @id";
            _dbConnection.Execute(Updateobj, new
            {
                name = newName,
                id = idObject
            });
        }

        /// <inheritdoc/>
        public int UpdateProperties(IEnumerable<TblProperties> properties)
        {
            // The list is materialised first, so the same encoded values can be written to the log
            // if the call fails.
            var args = properties.Select(ToNewPropertyData).ToList();
            try
            {
                // Returns the first column of the first row produced by UpdateProperties, read as
                // an int.
                return _dbConnection.ExecuteScalar<int>(
                    "SELECT * FROM em_objects.\"UpdateProperties\"(@props)",
                    new { props = args });
            }
            catch (Exception)
            {
                // On any failure, each property is logged as one line with its object id, property
                // type, value type and encoded value. throw; then rethrows the original exception
                // with its stack trace intact.
                var sb = new System.Text.StringBuilder();
                foreach (var arg in args)
                {
                    sb.AppendLine($"oid={arg.ObjectId} ptype={arg.TypeId} vtype={arg.ValueType} value='{arg.Value}'");
                }
                _logger.LogError("Ошибка сохранения в базе следующих значений свойств: " + Environment.NewLine + sb.ToString());
                throw;
            }
        }

        /// <inheritdoc/>
        public void UpdateProperty(int objectId, int idTypeProperty, object value, int quality, DateTime timestamp)
        {
            // The property is addressed by owner object and property type, not by property id.
            // Every row matching that pair is updated.
            var val = ValueEncoder.Encode(value);
            const string Update = "UPDATE em_objects.\"Properties\" SET \"Value\" = @value, " +
                "\"ValueType\" = @valueType, \"Quality\" = @quality, " +
                "\"Timestamp\" = @timestamp WHERE \"ObjectId\" = @objectId AND \"TypeId\" = @typeId";
            _dbConnection.Execute(Update, new
            {
                typeId = idTypeProperty,
                objectId,
                value = val.encodedValue,
                valueType = (int)val.dbType,
                quality,
                timestamp = timestamp.AsUtc()
            });
        }

        /// <inheritdoc/>
        public void UpdatePropertyHistory(int propertyId, DateTimeOffset timestamp, object newValue,
            int newQuality, DateTimeOffset newTimestamp)
        {
            // The history row is matched by property id and exact UTC timestamp. Its value, value
            // type, quality and timestamp are then replaced together.
            var val = ValueEncoder.Encode(newValue);
            const string Update = "UPDATE em_objects.\"PropertiesHistory\" SET \"Value\" = @value, " +
                "\"ValueType\" = @valueType, \"Quality\" = @quality, \"Timestamp\" = @newTimestamp " +
                "WHERE \"PropertyId\" = @id AND \"Timestamp\" = @timestamp";
            _dbConnection.Execute(Update, new
            {
                id = propertyId,
                value = val.encodedValue,
                valueType = val.dbType, 
                quality = newQuality,
                timestamp = timestamp.UtcDateTime,
                newTimestamp = newTimestamp.UtcDateTime
            });
        }
        #endregion

        #region IDal Members
        /// <summary>
        /// Both properties are get-only and never assigned in this class, so they stay
        /// TimeSpan.Zero.
        /// </summary>
        public TimeSpan ThreadLocalInProcessingTime { get; }
        public TimeSpan ThreadLocalInSqlTime { get; }

        /// <summary>
        /// Reports this implementation as the PostgreSQL provider.
        /// </summary>
        public Valnevia.Space.Storage.EProvider Provider => Valnevia.Space.Storage.EProvider.PostgreSql;
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        public void Dispose()
        {
            // Releases managed state first, then tells the runtime not to run a finalizer for this
            // instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        /// <param name="disposing">
        /// Признак: вызов метода произведен сборщиком мусора - true; иначе - false.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag ensures that the connection is disposed at most once, however many times
            // Dispose is called.
            if (!_disposedValue)
            {
                // The connection is disposed only when disposing is true, which is the value
                // Dispose() passes.
                if (disposing)
                {
                    _dbConnection.Dispose();
                }

                _disposedValue = true;
            }
        }
        #endregion

        #region Private Methods

        private void FillDicMeasureTypes(ISpaceDictionary dictionary)
        {
            // Existing rows are keyed by Id. A duplicate Id in the table would make ToDictionary
            // throw ArgumentException.
            var existingMeasureTypes = _dbConnection
                .Query<DicMeasureType>("SELECT * FROM em_measures.\"DicMeasureTypes\"")
                .ToDictionary(t => t.Id);

            var contrainers = new List<DicMeasureType>();
            // Only dictionary entries whose Type is MeasureType are candidates here.
            foreach (var objDef in dictionary.Objects.Where(o => o.Type == ObjectType.MeasureType))
            {
                // Ids already in the table are skipped, so repeated calls insert only the new
                // types. Names of existing rows are not updated.
                if (!existingMeasureTypes.ContainsKey(objDef.ID))
                {
                    contrainers.Add(new DicMeasureType(objDef.ID, objDef.Name));
                }
            }

            // Runs one INSERT per new type. A new ID listed twice in the dictionary is collected
            // twice and inserted twice.
            foreach (var newType in contrainers)
            {
                const string InsertMeasType = "INSERT INTO em_measures.\"DicMeasureTypes\" (\"Id\", \"Name\") VALUES (@id, @name);";
                _dbConnection.Execute(InsertMeasType, new
                {
                    id = newType.Id,
                    name = newType.Name
                });
            }
        }

        private void FillDicObjectTypes(ISpaceDictionary dictionary)
        {
            // Reads the existing object types keyed by Id, which carries the same duplicate-key
            // rule as the measure types.
            var existObjTypes = _dbConnection
                .Query<DicObjectType>("SELECT * FROM em_objects.\"DicObjectTypes\"")
                .ToDictionary(t => t.Id);

            var contrainers = new List<DicObjectType>();
            // Every dictionary entry counts here, whatever its Type.
            foreach (var objDef in dictionary.Objects)
            {
                if (!existObjTypes.ContainsKey(objDef.ID))
                {
                    contrainers.Add(new DicObjectType(objDef.ID, objDef.Name));
                }
            }

            foreach (var newType in contrainers)
            {
                const string InsertObjType = "INSERT INTO em_objects.\"DicObjectTypes\" (\"Id\", \"Name\") VALUES (@id, @name);";
                _dbConnection.Execute(InsertObjType, new
                {
                    id = newType.Id,
                    name = newType.Name
                });
            }
        }

        /// <summary>
        /// Type id and value type are narrowed to short for the database composite, and a null
        /// IsHistory is sent as false. The timestamp is converted to UTC.
        /// </summary>
        private static NewPropertyData ToNewPropertyData(TblProperties property)
        {
            var valInfo = ValueEncoder.Encode(property.PropertyValue);
            return new NewPropertyData(
                        (short)property.IdTypeProperty,
                        property.IdObjectParent,
                        valInfo.encodedValue,
                        (short)valInfo.dbType,
                        property.TimeStamp.AsUtc(),
                        property.Quality,
                        property.IsHistory ?? false);
        }

        /// <summary>
        /// Builds the same composite from a blob update, with ToHistory as the history flag.
        /// </summary>
        private static NewPropertyData ToNewPropertyData(PropertyBlobUpdate update)
        {
            var valInfo = ValueEncoder.Encode(update.PropertyValue);
            return new NewPropertyData(
                        (short)update.PropertyType,
                        update.ObjectId,
                        valInfo.encodedValue,
                        (short)valInfo.dbType,
                        update.Timestamp.AsUtc(),
                        update.Quality,
                        update.ToHistory);
        }

        private static NewLinkData ToNewLinkData(TblLinkObjects link)
        {
            // IdtypeObjectLink must have a value; reading .Value when it is null throws
            // InvalidOperationException.
            return new NewLinkData(link.IdtypeObjectLink!.Value, link.IdobjectFrom, link.IdobjectTo);
        }

        private static LinkTimeData ToLinkTimeData(TblLinkObjectsTime linkTime)
        {
            // A missing uninstall time is sent as DateTime.MinValue marked as UTC, while the
            // install time goes through AsUtc.
            return new LinkTimeData(
                linkTime.IdLinkObjects,
                linkTime.Coef,
                linkTime.TimeInstall.AsUtc(),
                linkTime.TimeUninstall.HasValue
                ? linkTime.TimeUninstall.Value.AsUtc()
                : new(DateTime.MinValue.Ticks, DateTimeKind.Utc));
        }

        private static TblProperties ToTblProperty(PropertyData property)
        {
            // The stored ValueType is widened to int and cast to DbType, so Decode receives the
            // same type code that Encode produced when the value was written.
            var val = ValueEncoder.Decode(property.Value, (DbType)(int)property.ValueType);
            return new TblProperties(property.Id, property.TypeId, property.ObjectId,
                val, property.Timestamp, property.Quality, property.IsHistory);
        }

        /// <summary>
        /// Maps the row columns one to one onto TblObjects members, with no time conversion on
        /// read.
        /// </summary>
        private static TblObjects ToTblObject(ObjectData source)
        {
            return new()
            {
                IdObjects = source.Id,
                IdGlobal = source.GlobalId,
                IdTypeObject = source.TypeId,
                IsDelete = source.IsDeleted,
                ObjectName = source.Name,
                TimeDelete = source.TimeDeleted
            };
        }

        /// <summary>
        /// Copies id, both ends and the link type into TblLinkObjects.
        /// </summary>
        private static TblLinkObjects ToTblLink(LinkData source)
        {
            return new()
            {
                IdlinkObjects = source.Id,
                IdobjectFrom = source.IdFrom,
                IdobjectTo = source.IdTo,
                IdtypeObjectLink = source.TypeId
            };
        }

        private static TblLinkObjectsTime ToTblLinkObjectsTime(LinkTimeData source)
        {
            // FromTime and ToTime are passed through unchanged, with no UTC conversion on read.
            return new(source.LinkId, source.Coef, source.FromTime, source.ToTime);
        }

        private static TblHistoryChangeProperties ToTblHistoryChangeProperties(PropertyHistoryData source)
        {
            // Decoding mirrors ToTblProperty, using the value type stored on the history row.
            var val = ValueEncoder.Decode(source.Value, (DbType)(int)source.ValueType);
            return new TblHistoryChangeProperties(source.PropertyId, val,
                source.Quality, source.Timestamp);
        }
        #endregion

        #region IDalMeterings members

        /// <summary>
        /// Запись множества измерений в БД.
        /// </summary>
        /// <param name="enumerable">Множества измерений.</param>
        /// <returns>Пустая строка - все нормально, иначе текст ошибки.</returns>
        public string AddOrUpdateMeterings(IEnumerable<TblMeterings> enumerable)
        {
            // Any exception is turned into its message and returned. Success returns an empty
            // string, so callers check the string instead of catching.
            try
            {
                _dbConnection.Execute(
                    "SELECT * FROM em_measures.\"AddOrUpdateMeasures\"(@measures)",
                    new { measures = enumerable.Select(ToNewMeasureData).ToList() });
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        public IEnumerable<TblMeterings> GetMeterings(DalMeteringsFilters filters)
        {
            // An empty channel list logs a warning and returns no rows without touching the
            // database.
            if (!filters.Channels.Any())
            {
                _logger.LogWarning("Вызов Dal.GetMeterings с пустым списком каналов");
                return Array.Empty<TblMeterings>();
            }

            // Missing bounds are widened to all time: no TimeBegin becomes tick 0 in UTC, and no
            // TimeEnd becomes DateTime.MaxValue in UTC.
            const string QueryMeasures = "SELECT * FROM em_measures.\"GetMeasures\"(@channels, @timeBegin, @timeEnd, @qualityMask)";
            return _dbConnection
                .Query<MeasureData>(QueryMeasures, new
                {
                    channels = filters.Channels.Select(ToMeasureChannel).ToList(),
                    timeBegin = filters.TimeBegin?.AsUtc() ?? new DateTime(0, DateTimeKind.Utc),
                    timeEnd = filters.TimeEnd?.AsUtc() ?? DateTime.MaxValue.AsUtc(),
                    qualityMask = filters.QualityMask
                })
                .Select(ToTblMetering);
        }

        /// <summary>
        /// Удаление множества измерений из БД.
        /// </summary>
        /// <param name="meterings">Множество измерений.</param>
        /// <returns>Количество удаленных записей.</returns>
        public int RemoveMeterings(IEnumerable<TblMeterings> meterings)
        {
            // Each measurement is identified by object, type, average and aggregate codes and its
            // UTC end time. The function's scalar result is returned as the count.
            const string Cmd = "SELECT * FROM em_measures.\"RemoveMeasures\"(@ids)";
            var ids = meterings.Select(ToMeasureIdentity).ToList();
            return _dbConnection.ExecuteScalar<int>(Cmd, new { ids });
        }

        /// <inheritdoc/>
        public long RemoveMeterings(DalMeteringsFilters filters, long maxCount)
        {
            // A null or empty channel list picks the function overload without channels, which
            // limits only by time range and maxCount.
            if (filters.Channels?.Any() ?? false)
            {
                const string QueryRemoveMeasures = "SELECT * FROM em_measures.\"RemoveMeasures\"" +
                    "(@channels, @timeBegin, @timeEnd, @limit)";
                // Channels go through ToMeasureChannel unchanged, so -1 wildcards reach the
                // function as they are.
                var channels = filters.Channels.Select(ToMeasureChannel).ToList();
                return _dbConnection.ExecuteScalar<long>(QueryRemoveMeasures, new
                {
                    channels,
                    timeBegin = filters.TimeBegin?.AsUtc() ?? new DateTime(0, DateTimeKind.Utc),
                    timeEnd = filters.TimeEnd?.AsUtc() ?? DateTime.MaxValue.AsUtc(),
                    limit = maxCount
                });
            }
            else
            {
                // Calls the same function name with three arguments instead of four. PostgreSQL
                // picks the overload by argument count.
                const string QueryRemoveMeasures = "SELECT * FROM em_measures.\"RemoveMeasures\"" +
                    "(@timeBegin, @timeEnd, @limit)";
                return _dbConnection.ExecuteScalar<long>(QueryRemoveMeasures, new
                {
                    timeBegin = filters.TimeBegin?.AsUtc() ?? new DateTime(0, DateTimeKind.Utc),
                    timeEnd = filters.TimeEnd?.AsUtc() ?? DateTime.MaxValue.AsUtc(),
                    limit = maxCount
                });
            }
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated, and each bucket's
        /// query is issued only when enumeration reaches it. Strict and type-masked channels go to
        /// different server functions, while object-masked channels are only logged.
        /// </summary>
        public IEnumerable<TblMeterings> GetLastOrFirstMeterings(DalMeteringsFilters filters, bool isLast)
        {
            // Every channel falls into exactly one bucket of GetChannelSelectivity, and a key with
            // no channels yields an empty sequence.
            var buckets = filters.Channels.ToLookup(GetChannelSelectivity);

            // Searching by channel id's
            if (buckets[ChannelSelectivity.Strict].Any())
            {
                // isLast picks the Last variant of the function, otherwise the First variant.
                string proc = isLast
                    ? "em_measures.\"GetMeasuresLast\""
                    : "em_measures.\"GetMeasuresFirst\"";
                // string.Format inserts only one of the two fixed function names above, while
                // channels and times stay parameters.
                const string subQuery = @"SELECT * FROM {0}(@channels, @timeBegin, @timeEnd)";

                // Query buffers by default, so all rows of this call are fetched before the first
                // one is yielded.
                var measures = _dbConnection.Query<MeasureData>(
                                string.Format(subQuery, proc),
                                new
                                {
                                    channels = buckets[ChannelSelectivity.Strict].Select(ToMeasureChannel).ToList(),
                                    timeBegin = filters.TimeBegin?.AsUtc() ?? new DateTime(0, DateTimeKind.Utc),
                                    timeEnd = filters.TimeEnd?.AsUtc() ?? DateTime.MaxValue.AsUtc()
                                });

                foreach (var source in measures)
                {
                    yield return ToTblMetering(source);
                }
            }

            // Search by (objectId or zero) and type, intervals
            if (buckets[ChannelSelectivity.MaskedByType].Any())
            {
                // Type-masked channels use the ByMask function variants, which receive the -1
                // wildcards as they are.
                string proc = isLast
                    ? "em_measures.\"GetMeasuresLastByMask\""
                    : "em_measures.\"GetMeasuresFirstByMask\"";
                const string subQuery = @"SELECT * FROM {0}(@channels, @timeBegin, @timeEnd)";
                var measures = _dbConnection.Query<MeasureData>(
                                string.Format(subQuery, proc),
                                new
                                {
                                    channels = buckets[ChannelSelectivity.MaskedByType].Select(ToMeasureChannel).ToList(),
                                    timeBegin = filters.TimeBegin?.AsUtc() ?? new DateTime(0, DateTimeKind.Utc),
                                    timeEnd = filters.TimeEnd?.AsUtc() ?? DateTime.MaxValue.AsUtc()
                                });

                foreach (var source in measures)
                {
                    yield return ToTblMetering(source);
                }
            }

            // Channels with object -1 get no query at all. They only produce an error log entry
            // and add no rows.
            if (buckets[ChannelSelectivity.MaskedByObject].Any())
            {
                _logger.LogError("Запрос последних/первых измерений без указания объекта - не поддерживается");
            }
        }

        /// <inheritdoc/>
        public IEnumerable<TblMeteringHole> GetMeteringHoles(DalMeteringHolesFilters filters)
        {
            // Both filters and filters.Channels are required, and a null in either throws
            // ArgumentNullException.
            ArgumentNullException.ThrowIfNull(filters);
            if (filters.Channels is null)
            {
                throw new ArgumentNullException(nameof(filters.Channels));
            }

            // An End equal to DateTime.MinValue, the default DateTime, means no upper bound and
            // becomes DateTime.MaxValue in UTC. Begin is used as given after AsUtc.
            return _dbConnection
                .Query<MeasureHole>("SELECT * FROM em_measures.\"GetMeasuresHoles\"(@ids, @from, @to)",
                new {
                    ids = ToChannels(filters),
                    from = filters.Begin.AsUtc(),
                    to = filters.End == DateTime.MinValue ? DateTime.MaxValue.AsUtc() : filters.End.AsUtc()
                })
                .Select(ToMeasureHole);
        }
        #region Helpers

        /// <summary>
        /// Получение селективности канала.
        /// </summary>
        /// <param name="info">Описатель канала.</param>
        /// <returns>Селективность.</returns>
        private static ChannelSelectivity GetChannelSelectivity(ChannelInfo info)
        {
            // -1 acts as a wildcard, and an object of -1 decides first. A channel (object -1, type
            // 5, interval 2, interpretation 1) is MaskedByObject.
            if (info.IdObject == -1)
            {
                return ChannelSelectivity.MaskedByObject;
            }

            // With a real object, a -1 in any of type, interval type or value interpretation makes
            // the channel MaskedByType; (12, -1, 2, 1) is one example.
            if (info.Type == -1 || info.IntervalType == -1 || info.ValueInterpretation == -1)
            {
                return ChannelSelectivity.MaskedByType;
            }

            // All four fields are set, as in (12, 5, 2, 1).
            return ChannelSelectivity.Strict;
        }

        /// <summary>
        /// Преобразование интерфейсной <see cref="TblMeterings"/> в БД-ную <see cref="NewMeasureData"/>.
        /// </summary>
        /// <param name="measure">Объект с измерениями.</param>
        /// <returns>Результат преобразования.</returns>
        private static NewMeasureData ToNewMeasureData(TblMeterings measure)
        {
            // Average and aggregate ids, quality source and source are narrowed to short for the
            // composite, and both times are converted to UTC.
            return new NewMeasureData(measure.Idobject, measure.IdtypeObject,
                (short)measure.IdobjectAverage, (short)measure.IdobjectAggregate,
                measure.TimeBegin.AsUtc(), measure.TimeEnd.AsUtc(),
                measure.Quality, (short)measure.Quality_Source, (short)measure.Source,
                measure.ValueMetering);
        }

        /// <summary>
        /// Преобразование объекта с данными о измерении из представления в интерфейсное представление.
        /// </summary>
        /// <param name="source">Объект с данными о измерении из представления.</param>
        /// <returns>Результат преобразования.</returns>
        private static TblMeterings ToTblMetering(MeasureData source)
        {
            // The short database codes are widened back to int, and the times are taken as read.
            return new(source.ObjectId, source.Type, source.TimeBegin, source.TimeEnd, (int)source.ValueType,
                (int)source.IntervalType, source.Quality, (int)source.QualitySource, (int)source.Source,
                source.Value, source.InsertTime);
        }

        /// <summary>
        /// Преобразование <see cref="ChannelInfo"/> в БД-ную <see cref="MeasureChannelInfo"/>.
        /// </summary>
        /// <param name="info">Описатель канала.</param>
        /// <returns>Результат преобразования.</returns>
        private static MeasureChannelInfo ToMeasureChannel(ChannelInfo info)
        {
            // Interval type and value interpretation are narrowed to short. -1 stays -1 as a
            // short, so wildcards survive the conversion.
            return new MeasureChannelInfo(info.IdObject, info.Type,
                (short)info.IntervalType, (short)info.ValueInterpretation);
        }

        /// <summary>
        /// Преобразование интерфейсного объекта с информацией об измерении
        /// в БД-ную часть <see cref="MeasureIdentity"/> с уникальной идентификацией.
        /// </summary>
        /// <param name="measure">Объект с информацией об измерении.</param>
        /// <returns>Результат преобразования.</returns>
        private static MeasureIdentity ToMeasureIdentity(TblMeterings measure)
        {
            // The identity uses TimeEnd only, not TimeBegin.
            return new MeasureIdentity(measure.Idobject, measure.IdtypeObject,
                (short)measure.IdobjectAverage, (short)measure.IdobjectAggregate,
                measure.TimeEnd.AsUtc());
        }

        private static TblMeteringHole ToMeasureHole(MeasureHole source)
        {
            // Widens the short codes back to int and copies the hole bounds as read.
            return new TblMeteringHole(source.ObjectId, source.Type,
                (int)source.ValueType, (int)source.IntervalType, source.HoleBegin, source.HoleEnd);
        }

        /// <summary>
        /// The IdObject of each channel is not used here. Without object ids, every channel gets
        /// object -1; with them, the list is every object paired with every channel.
        /// </summary>
        private static List<MeasureChannelInfo> ToChannels(DalMeteringHolesFilters filters)
        {
            if (filters.ObjectIds == null || filters.ObjectIds.Length == 0)
            {
                return filters.Channels
                    .Select(c => new MeasureChannelInfo(-1, c.Type, (short)c.IntervalType, (short)c.ValueInterpretation))
                    .ToList();
            }

            // The list is filled object by object: 2 objects and 3 channels give 6 entries, the
            // first 3 for the first object.
            var result = new List<MeasureChannelInfo>();
            foreach (var objectId in filters.ObjectIds)
            {
                result.AddRange(filters.Channels.Select(c => new MeasureChannelInfo(
                    objectId, c.Type, (short)c.IntervalType, (short)c.ValueInterpretation)));
            }
            return result;
        }

        /// <summary>
        /// Перечисление, описывающее селективность запроса на измерения.
        /// Различают запросы по маске объекта, маске типа и строгие запросы.
        /// </summary>
        private enum ChannelSelectivity
        {
            /// <summary>
            /// Строгий запрос.
            /// </summary>
            Strict = 0,

            /// <summary>
            /// Запрос по маске типа измерений.
            /// </summary>
            MaskedByType = 1,

            /// <summary>
            /// Запрос по маске объекта (скорее всего некорректный/обсолетный).
            /// </summary>
            MaskedByObject = 2
        }
        #endregion
        #endregion
    }
}
