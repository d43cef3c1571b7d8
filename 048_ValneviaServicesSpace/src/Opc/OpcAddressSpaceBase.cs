/*
 * Keeps an OPC address space (a tree of objects, link objects and typed properties) in memory and
 * mirrors it to a Jet, SQL Server Compact, SQL Server or PostgreSQL database picked from the
 * connection string. Load reads all object rows, builds the tree and resolves links, then reads
 * all property rows into their already loaded owners. Adds, deletes, moves and links are written
 * on a foreground connection in one transaction and change the cache only after commit.
 * SaveChanges calls fill keyed queues that a background task drains in batches on a second
 * connection. With no connection string, ids come from an in-memory counter.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Queues;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Space.Dictionary;
using Valnevia.Utils.Extensions;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DB = System.Data.Common;
using Valnevia.Services.Space.Extensions;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// Generic over the object, link-object and property types. The class never constructs them
    /// itself but goes through the three creator delegates given to the constructor, and a
    /// TRefObject must be usable wherever a TObject is.
    /// </summary>
    public class OpcAddressSpaceBase<TObject, TRefObject, TProperty> : IOpcAddressSpace, IReadOnlyAddressSpace, IAddressSpaceInternals
        where TObject : IOpcObject
        where TProperty : IOpcProperty
        where TRefObject : TObject, IOpcRefObject
    {
        #region Constructors

        /// <summary>
        /// Both connections are opened here, so a bad connection string or an unreachable server
        /// throws out of the constructor rather than surfacing later through ConnectionFailed.
        /// </summary>
        public OpcAddressSpaceBase(string connectionString, ObjectCreator objectCreator, RefObjectCreator refObjectCreator, PropertyCreator propertyCreator, Microsoft.Extensions.Logging.ILogger logger, Func<string, IDbConnection> connectionCreator = null)
        {
            if (objectCreator == null)
                throw new ArgumentNullException("objectCreator");
            if (refObjectCreator == null)
                throw new ArgumentNullException("refObjectCreator");
            if (propertyCreator == null)
                throw new ArgumentNullException("propertyCreator");
            _objectCreator = objectCreator;
            _refObjectCreator = refObjectCreator;
            _propertyCreator = propertyCreator;
            _logger = logger;
            ConnectionString = connectionString;
            if (!string.IsNullOrEmpty(ConnectionString))
            {
                // The first matching test wins, so a string naming the Jet provider or an .sdf
                // file is never handed to the SQL Server or Npgsql parsers. If nothing matches,
                // _dbType keeps the enum's default value.
                if (ConnectionString.Contains("Microsoft.Jet.OLEDB"))
                    _dbType = DataBaseType.dbJet;
                else if (ConnectionString.Contains(".sdf"))
                    _dbType = DataBaseType.dbSqlCe;
                else if (DbUtils.TryParseConnectionString<SqlConnectionStringBuilder>(ConnectionString, out var _))
                    _dbType = DataBaseType.dbSql;
                else if (DbUtils.TryParseConnectionString<NpgsqlConnectionStringBuilder>(ConnectionString, out var _))
                    _dbType = DataBaseType.dbPostgreSql;
            }
            // Caches, queues and locks are created before the connection-string check, so a
            // memory-only instance still has working lookups and queues.
            _properties = new Dictionary<int, TProperty>();
            _objects = new Dictionary<int, TObject>();
            _refObjects = new Dictionary<int, List<TObject>>();
            _guard = new object();
            _readObjectDataGuard = new object();
            // Property updates are queued by id alone; the value written later is whatever the
            // cached property holds when the background task reaches it.
            _propertyUpdates = new UniqueQueue<int, int>(id => id);
            // Object updates are keyed through this selector by the object's ID.
            _objectUpdates = new UniqueQueue<TObject, int>(o => o.ID);
            _objectDataUpdates = new UniqueQueue<ObjectData, int>(d => d.Id);
            // Starts signalled because nothing is pending; SaveChanges resets it when it starts a
            // drain task, and ProcessQueue sets it again on exit.
            _updatesProcessed = new ManualResetEvent(true);
            _transactionGuard = new object();
            // Memory-only mode: _connection stays null, which every persistence method tests
            // first.
            if (String.IsNullOrEmpty(connectionString))
            {
                return;
            }
            // Two separate connections: this one serves synchronous adds, deletes, moves, links
            // and reads, while _backgroundConnection is used only by ProcessQueue. A supplied
            // connectionCreator that returns null falls back to DbUtils.CreateConnection.
            _connection = connectionCreator?.Invoke(ConnectionString) ?? DbUtils.CreateConnection(ConnectionString);
            _connection.Open();
            _backgroundConnection = connectionCreator?.Invoke(ConnectionString) ?? DbUtils.CreateConnection(ConnectionString);
            _backgroundConnection.Open();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the new object, or default when the database insert fails or anything throws,
        /// the error being logged. A null parent means Root, except that a Root-type definition
        /// added with a null parent while Root is unset becomes Root itself. With a database, the
        /// row and its starting properties (all of the definition's, or only Required ones when
        /// allProperties is false) are inserted in one transaction, and the cached properties are
        /// then read back from the database so they carry database ids.
        /// </summary>
        public TObject AddObject(TObject parent, IOpcObjectDefinition definition, string name, string description, bool allProperties, int number)
        {
            try
            {
                if (parent == null)
                {
                    // The root is built only in memory: it gets an id from the counter even when a
                    // database is used, number 0 and a fixed display name, and is neither
                    // inserted, registered in _objects nor attached to a parent.
                    if (Root == null && definition.Type == ObjectType.Root)
                    {
                        Root = _objectCreator(Interlocked.Increment(ref _objectIdent), 0, "Адресное пространство", string.Empty, definition);
                        return Root;
                    }
                    parent = Root;
                }
                var childId = -1;
                if (_connection != null)
                {
                    // On false the transaction has already been rolled back and the failure
                    // reported through NotifyConnectionFailed, so nothing is cached.
                    if (!AddToBase(_connection, parent, definition, name, description, number, allProperties, out childId))
                        return default(TObject);
                }
                else
                    childId = Interlocked.Increment(ref _objectIdent);
                // The cache changes, the property load and the ObjectCreated event all run while
                // _guard is held.
                lock (_guard)
                {
                    return CreateObjectInstanceAndLoadProperties(parent, definition, name, description, number, childId);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при добавлении объекта {Name} типа {DefinitionName} с номером {Number} в объект {ParentName}", name, definition.Name, number, parent.Name);
                return default(TObject);
            }
        }

        /// <summary>
        /// Like the other overload, but inserts only the properties passed in, with their own
        /// values, timestamps and qualities instead of definition defaults; null entries are
        /// skipped. There is no root-creation branch: a default parent always means Root.
        /// </summary>
        public TObject AddObject(TObject parent, IOpcObjectDefinition definition, string name, string description, int number, params ObjectPropertyArg[] properties)
        {
            try
            {
                if (EqualityComparer<TObject>.Default.Equals(parent, default(TObject)))
                    parent = Root;
                var childId = -1;
                if (_connection != null)
                {
                    if (!AddToBase(_connection, parent, definition, name, description, number, properties, out childId))
                        return default(TObject);
                }
                else
                    childId = Interlocked.Increment(ref _objectIdent);
                lock (_guard)
                {
                    return CreateObjectInstanceAndLoadProperties(parent, definition, name, description, number, childId);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при добавлении объекта {Name} типа {DefinitionName} с номером {Number} в объект {ParentName}", name, definition.Name, number, parent.Name);
                return default(TObject);
            }
        }

        /// <summary>
        /// Explicit interface bridge; the cast to TObject happens before the call, so a parent of
        /// another type throws InvalidCastException here rather than being logged.
        /// </summary>
        IOpcObject IOpcAddressSpace.AddObject(IOpcObject parent, IOpcObjectDefinition definition, string name, string description, bool allProperties, int number)
        {
            return AddObject((TObject)parent, definition, name, description, allProperties, number);
        }

        IOpcObject IOpcAddressSpace.AddObject(IOpcObject parent, IOpcObjectDefinition definition, string name, int number, IEnumerable<ObjectPropertyArg> properties)
        {
            // A null property sequence counts as empty, and the description is always empty.
            return AddObject((TObject)parent, definition, name, string.Empty, number, properties?.ToArray() ?? Array.Empty<ObjectPropertyArg>());
        }

        /// <summary>
        /// Returns null when AddProperties failed as a whole; otherwise its only element, which is
        /// itself whatever PropertyByID(-1) yields when that one insert failed.
        /// </summary>
        IOpcProperty IOpcAddressSpace.AddProperty(IOpcObject owner, IOpcPropertyDefinition definition, object value)
        {
            var added = AddProperties((TObject)owner, new ObjectPropertyArg { PropertyDefinition = definition, Value = value });
            return added == null ? null : added[0];
        }

        /// <summary>
        /// Returns one entry per input, in input order, or null when the whole operation failed.
        /// With a database, the rows are inserted first and then read back into the cache by id, so
        /// the cached instances carry the values as stored; without one, instances are created
        /// directly from the arguments.
        /// </summary>
        public TProperty[] AddProperties(TObject parent, params ObjectPropertyArg[] properties)
        {
            try
            {
                if (parent == null)
                    parent = Root;
                // AddPropertiesToBase returns null on a connection or commit failure; the next
                // step then throws on the null array, and the catch turns that into a null result.
                var pIds = _connection != null
                    ? AddPropertiesToBase(_connection, parent, properties)
                    : properties.Select(p => Interlocked.Increment(ref _objectIdent)).ToArray();
                if (_connection != null)
                    LoadProperties(_connection, pIds);
                else
                {
                    var i = 0;
                    foreach (var p in properties)
                    {
                        var id = pIds[i++];
                        var property = CreatePropertyInstance(parent, p.PropertyDefinition, id, p.Value, p.Timestamp, p.Quality);
                        // Any link to the owner comes from _propertyCreator, which receives
                        // parent; this path only registers the property in the cache.
                        _properties[id] = property;
                    }
                }
                // Failed or null inputs carry id -1, so ids [41, -1, 42] map to property 41,
                // PropertyByID(-1) and property 42, in that order.
                return pIds.Select(pid => PropertyByID(pid)).ToArray();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при добавлении свойств в объект {Name}", parent.Name);
                return null;
            }
        }

        /// <summary>
        /// Memory-only instances return false without touching the cache. The database delete runs
        /// first and the cache is pruned only after it commits, so a failed delete leaves both
        /// sides unchanged.
        /// </summary>
        public bool DeleteObjects(IEnumerable<IOpcObject> objects)
        {
            if (_connection == null)
                return false;
            try
            {
                if (!DeleteObjectsFromBase(_connection, objects))
                    return false;
                return DeleteObjectsInternal(objects);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при удалении объектов");
                return false;
            }
        }

        /// <summary>
        /// Same order as DeleteObjects: rows first, then the cache, and nothing at all in
        /// memory-only mode.
        /// </summary>
        public bool DeleteProperties(IEnumerable<int> propertyIds)
        {
            if (_connection == null)
                return false;
            try
            {
                if (!DeletePropertiesFromBase(_connection, propertyIds))
                    return false;
                return DeletePropertiesInternal(propertyIds);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при удалении свойств");
                return false;
            }
        }

        /// <summary>
        /// Delegates to the shared helper, passing this address space as the source of existing
        /// objects.
        /// </summary>
        public int GetFreeObjectNumber(IOpcObject Owner, IOpcObjectDefinition ObjDef)
        {
            return AddressSpaceHelpers.GetFreeObjectNumber(this, Owner, ObjDef);
        }

        /// <summary>
        /// The callback is kept in a field and stays in effect for later Load(dictionary) calls as
        /// well.
        /// </summary>
        public void Load(IOpcSpaceDictionary dictionary, Action<double> progressReport)
        {
            _progressReport = progressReport;
            if (dictionary != null)
                Load(dictionary);
        }

        /// <summary>
        /// Rebuilds the object and property caches from the database; a null dictionary leaves the
        /// current cache in place. Objects must load before properties because LoadProperty looks
        /// each owner up in _objects.
        /// </summary>
        public void Load(IOpcSpaceDictionary dictionary)
        {
            if (dictionary == null)
                return;
            _processedRows = 0;
            // Progress is processed rows over the total DbUtils reports: with a total of 2000 and
            // a start of 0, the 500th row read gives 0.25.
            _totalRows = DbUtils.GetTotalRowCount(_connection, out _processedRows);
            Dictionary = dictionary;
            // Fresh dictionaries replace the old ones; _refObjects is not cleared here, and Root
            // changes only if a root row is read.
            _objects = new Dictionary<int, TObject>();
            _properties = new Dictionary<int, TProperty>();
            LoadObjects(_connection);
            LoadProperties(_connection);
        }

        /// <summary>
        /// A missing id gives default rather than throwing.
        /// </summary>
        public TObject ObjectByID(int ID)
        {
            lock (_guard)
            {
                TObject result;
                if (_objects.TryGetValue(ID, out result))
                    return result;
            }
            return default(TObject);
        }

        IOpcObject IReadOnlyAddressSpace.ObjectByID(int ID)
        {
            return ObjectByID(ID);
        }

        public TProperty PropertyByID(int ID)
        {
            lock (_guard)
            {
                TProperty result;
                if (_properties.TryGetValue(ID, out result))
                    return result;
            }
            return default(TProperty);
        }

        IOpcProperty IReadOnlyAddressSpace.PropertyByID(int ID)
        {
            return PropertyByID(ID);
        }

        /// <summary>
        /// Queues the object for the background writer; ignored in memory-only mode. The cast to
        /// TObject throws for an object of another type.
        /// </summary>
        public virtual void SaveChanges(IOpcObject @object)
        {
            if (_connection == null)
                return;
            lock (_guard)
            {
                // A drain task is started only when Add returns true and none is running. The test
                // and Reset share _guard with ProcessQueue's final emptiness check, so an item
                // added during a drain is either picked up by that task or starts a new one.
                if (_objectUpdates.Add((TObject)@object) && _processingTask == null)
                {
                    _updatesProcessed.Reset();
                    _processingTask = Task.Factory.StartNew(ProcessQueue);
                }
            }
        }

        /// <summary>
        /// Only the id is queued, so the value written is the one cached when the task reaches it,
        /// not the one at this call.
        /// </summary>
        public virtual void SaveChanges(IOpcProperty Property)
        {
            if (_connection == null)
                return;
            lock (_guard)
            {
                if (_propertyUpdates.Add(Property.ID) && _processingTask == null)
                {
                    _updatesProcessed.Reset();
                    _processingTask = Task.Factory.StartNew(ProcessQueue);
                }
            }
        }

        /// <summary>
        /// Like the other overloads this one does nothing in memory-only mode.
        /// </summary>
        public virtual void SaveChanges(int id, byte[] data)
        {
            if (_connection == null)
                return;
            lock (_guard)
            {
                // Unlike properties, the bytes themselves are queued, in an ObjectData keyed by
                // object id.
                if (_objectDataUpdates.Add(new ObjectData { Id = id, Data = data }) && _processingTask == null)
                {
                    _updatesProcessed.Reset();
                    _processingTask = Task.Factory.StartNew(ProcessQueue);
                }
            }
        }

        /// <summary>
        /// Returns 0 on success and 1 when the connection cannot be opened or the query throws. A
        /// missing row, a NULL column or a non-byte[] value also return 0 with data left null. It
        /// reads the table, not the pending queue, so bytes given to WriteObjectData may not show
        /// until UpdatesProcessed is signalled.
        /// </summary>
        public int ReadObjectData(int id, out byte[] data)
        {
            data = null;
            // Reads use the foreground connection under _transactionGuard, so they never run
            // alongside a foreground transaction on that same connection.
            lock (_transactionGuard)
            {
                if (!CheckConnection(_connection))
                    return 1;
                try
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.CommandText = $"SELECT UserData FROM [Object] WHERE ID={id}";
                        using (var reader = command.ExecuteReader())
                        {
                            if (!reader.Read())
                                return 0;
                            if (reader.IsDBNull(0))
                                return 0;
                            // Jet keeps the bytes as an encoded string, which SaveObjectData
                            // produces with EncodeArrayData; other databases return raw bytes.
                            if (_dbType == DataBaseType.dbJet)
                            {
                                var encodedData = reader.SafeGetString(0);
                                if (!string.IsNullOrEmpty(encodedData))
                                    data = Valnevia.Data.Space.Utils.DecodeArrayData(encodedData);
                            }
                            else
                            {
                                var value = reader.GetValue(0);
                                if (value != null && value is byte[])
                                    data = value as byte[];
                            }
                        }
                        return 0;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Ошибка при чтении данных объекта: ");
                    return 1;
                }
            }
        }

        /// <summary>
        /// Only queues the bytes and always returns 0, even in memory-only mode, where they are
        /// discarded.
        /// </summary>
        public int WriteObjectData(int id, byte[] data)
        {
            SaveChanges(id, data);
            return 0;
        }

        /// <summary>
        /// A null target clears the link: RealID is written as 0, which LoadObject reads back as no
        /// link. Targets refused by CheckReference return before anything changes. The source
        /// leaves its old target's incoming list before the database write and joins the new one
        /// only after commit.
        /// </summary>
        public OpcLinkResult SetLink(TRefObject source, TObject target)
        {
            var res = CheckReference(source, target);
            if (res != OpcLinkResult.Success)
                return res;
            // Must run before SetReference, because RemoveReference finds the old entry through
            // the current RealID.
            RemoveReference(source);
            if (!CheckConnection(_connection))
                return OpcLinkResult.Fail;
            lock (_transactionGuard)
            {
                using (var transaction = _connection.BeginTransaction())
                {
                    using (var command = _connection.CreateCommand())
                    {
                        SetupSetLinkCommand(command, transaction);
                        (command.Parameters[0] as IDbDataParameter).Value = target == null ? 0 : target.ID;
                        (command.Parameters[1] as IDbDataParameter).Value = source.ID;
                        // An exception from this statement is not caught here and leaves SetLink;
                        // only a commit failure is turned into Fail.
                        command.ExecuteScalar();
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            if (_connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            return OpcLinkResult.Fail;
                        }
                    }
                }
            }
            // AddReference keys by RealID, so it follows SetReference.
            source.SetReference(target);
            AddReference(source);
            return OpcLinkResult.Success;
        }

        /// <summary>
        /// Returns the cached list itself, not a copy, and a fresh empty list when nothing links to
        /// id.
        /// </summary>
        public IEnumerable<TObject> GetIncomingLinks(int id)
        {
            List<TObject> links;
            if (_refObjects.TryGetValue(id, out links))
                return links;
            return new List<TObject>();
        }

        /// <summary>
        /// ParentID is always written; Number only when number is not -1, and Name only when name
        /// is non-empty. For obj 12, parent 7, number 3 and an empty name this builds UPDATE
        /// [Object] SET ParentID=7, [Object].[Number]=3 WHERE ID=12. Returns false on a connection
        /// or commit failure; the cache is moved only after commit, and only for OpcObject
        /// instances.
        /// </summary>
        public bool MoveObject(TObject obj, TObject parent, int number, string name)
        {
            if (!CheckConnection(_connection))
                return false;
            lock (_transactionGuard)
            {
                using (var transaction = _connection.BeginTransaction())
                {
                    using (var command = _connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = $"UPDATE [Object] SET ParentID={parent.ID}";
                        if (number != -1)
                            command.CommandText += $", [Object].[Number]={number}";
                        if (!string.IsNullOrEmpty(name))
                        {
                            command.CommandText += ", [Object].[Name]=" + NameParameter;
                            // Ids and the number are integers placed in the text; the name goes
                            // through a parameter.
                            AddParameter(command, NameParameter, DbType.String);
                            (command.Parameters[NameParameter] as IDbDataParameter).Value = name;
                        }
                        command.CommandText += $" WHERE ID={obj.ID}";
                        command.ExecuteScalar();
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Ошибка при перемещении объекта: ");
                            if (_connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            return false;
                        }
                    }
                }
            }
            (obj as OpcObject)?.MoveTo(parent, number, name);
            return true;
        }

        /// <summary>
        /// Расшифровывает значение свойства с паролем CryptPropertyPwd
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string DecryptPropertyValue(string value)
        {
            // Null or empty input is returned as is, and so is any value that fails to decrypt, so
            // plain text stored in a protected property still loads.
            if (String.IsNullOrEmpty(value))
                return value;
            try
            {
                return CryptoAPI.Decrypt(value, CryptPropertyPwd);
            }
            catch (Exception)
            {
                return value;
            }
        }

        #endregion

        #region Public properties

        public string ConnectionString { get; set; }

        public IOpcSpaceDictionary Dictionary { get; private set; }

        /// <summary>
        /// A live view of the current dictionary; Load swaps dictionaries, so read this again after
        /// a Load.
        /// </summary>
        public IEnumerable<TObject> Objects => _objects.Values;

        IEnumerable<IOpcObject> IReadOnlyAddressSpace.Objects => _objects.Values.Cast<IOpcObject>();

        public IEnumerable<TProperty> Properties => _properties.Values;

        public int PropertiesCount => _properties.Count;

        public int ObjectsCount => _objects.Count;

        public TObject Root { get; private set; }

        public DataBaseType DataBaseType => _dbType;
        /// <summary>
        /// Key handed to CryptoAPI both for encrypting protected values in SaveProperty and for
        /// decrypting them in LoadProperty.
        /// </summary>
        public const string CryptPropertyPwd = "PROPERTY_ENCRYPTION_PASSWORD";

        IEnumerable<IOpcProperty> IReadOnlyAddressSpace.Properties => _properties.Values.Cast<IOpcProperty>();

        IOpcObject IReadOnlyAddressSpace.Root => Root;

        /// <summary>
        /// Raised through NotifyConnectionFailed, at most once a minute.
        /// </summary>
        public event EventHandler<ConnectionFailArg> ConnectionFailed;
        public event EventHandler<ObjectCreatedArgs> ObjectCreated;
        public event EventHandler<ObjectEventArgs> ObjectDeleted;
        public event EventHandler<PropertyCreatedArgs> PropertyCreated;

        /// <summary>
        /// Reset when a drain task starts and set when that task finds all three queues empty and
        /// exits; waiting on it makes queued writes visible to anything reading the database.
        /// </summary>
        public WaitHandle UpdatesProcessed => _updatesProcessed;
        #endregion

        #region Internal functions

        /// <summary>
        /// Indexes a link under the id of the object it points to; RealID -1 means no target. No
        /// duplicate check is made, so adding the same link twice lists it twice.
        /// </summary>
        protected void AddReference(TRefObject refObj)
        {
            if (refObj.RealID == -1)
                return;
            List<TObject> links;
            if (!_refObjects.TryGetValue(refObj.RealID, out links))
                _refObjects.Add(refObj.RealID, new List<TObject> { refObj });
            else
                links.Add(refObj);
        }

        /// <summary>
        /// The entry is dropped once its list empties, so GetIncomingLinks then returns a new empty
        /// list.
        /// </summary>
        protected void RemoveReference(TRefObject refObj)
        {
            if (refObj.RealID == -1)
                return;
            List<TObject> links;
            if (_refObjects.TryGetValue(refObj.RealID, out links))
            {
                links.Remove(refObj);
                if (links.Count == 0)
                    _refObjects.Remove(refObj.RealID);
            }
        }

        /// <summary>
        /// Detaches each object from its parent when that parent is an OpcObject, then clears the
        /// whole subtree from the caches; it returns true whatever happens to individual objects.
        /// </summary>
        protected bool DeleteObjectsInternal(IEnumerable<IOpcObject> objects)
        {
            foreach (var o in objects)
            {
                lock (_guard)
                {
                    (o.Parent as OpcObject)?.DeleteChild(o);
                    DeleteFromCacheRecursive(o);
                }
            }
            return true;
        }

        /// <summary>
        /// Ids not in the cache are skipped; the owner is updated only when it is an OpcObject.
        /// </summary>
        protected bool DeletePropertiesInternal(IEnumerable<int> propertyIds)
        {
            foreach (var pid in propertyIds)
            {
                var property = PropertyByID(pid);
                if (property == null)
                    continue;
                lock (_guard)
                {
                    _properties.Remove(pid);
                    var owner = property.Owner as OpcObject;
                    if (owner == null)
                        continue;
                    owner.DeleteProperty(property);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a row in GetPropertiesQuery column order and caches the property under its id. A
        /// bad timestamp is logged and replaced by the current UTC time, a NULL quality or season
        /// becomes 0, and a value that cannot be converted to the definition's type is kept as the
        /// raw string, so one such row does not stop a load.
        /// </summary>
        protected TProperty LoadProperty(IDataRecord record)
        {
            var id = record.GetInt32(0);
            var ownerID = record.GetInt32(1);
            var definitionID = record.GetInt32(2);
            var value = record.SafeGetString(3).Trim();
            var timeStamp = DateTime.UtcNow;
            try
            {
                // Only SQL CE timestamps are read as OLE Automation doubles; every other type is
                // read as a DateTime.
                if (_dbType == DataBaseType.dbSqlCe)
                    timeStamp = DateTime.FromOADate(record.GetDouble(4));
                else
                {
                    timeStamp = record.GetDateTime(4);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой при считывания метки времени свойства {Id} {Value}", id, record.GetValue(4));
            }
            // Quality is stored as a small integer; NULL gives 0.
            var quality = (Quality)(short)record.SafeGetInt(5, 0);
            short season = 0;
            if (!record.IsDBNull(6))
                season = record.GetInt16(6);
            var updated = record.GetBoolean(7);
            lock (_guard)
            {
                // The owner row must already be cached; an unknown ParentID throws
                // KeyNotFoundException out of the load.
                var owner = _objects[ownerID];
                var definition = Dictionary.GetPropertyByID(definitionID);
                // Protected values are decrypted before type conversion, since conversion needs
                // the plain text.
                if (definition.Protected)
                    value = DecryptPropertyValue(value);
                object typedValue;
                try
                {
                    typedValue = value.GetTypedValue(definition.ValueType);
                }
                catch (Exception e)
                {
                    var parentObj = owner;
                    string objName = owner.Name;
                    // Builds a dotted path for the log, stopping at the child of Root: owner Pump
                    // under Station under Root gives Station.Pump.
                    while (parentObj.Parent.ID != Root.ID)
                    {
                        parentObj = (TObject)parentObj.Parent;
                        objName = objName.Insert(0, parentObj.Name + ".");
                    }
                    _logger.LogError(e, "Исключение при преобразовании значения свойства {0} объекта {1}: {2} в тип {3}, timestamp = {4}",
                        definition.Name,
                        objName,
                        definition.Protected ? "***" : value,
                        definition.ValueType.ToString(),
                        timeStamp);
                    // Keeping the string lets the property load with an untyped value instead of
                    // failing the row.
                    typedValue = value;
                }
                var property = CreatePropertyInstance(owner, definition, id, typedValue, timeStamp, quality, updated, (SeasonType)season);
                _properties[id] = property;
                return property;
            }
        }

        /// <summary>
        /// relDic maps a parent id to child ids in read order, so children are attached in that
        /// order; any id missing from _objects throws.
        /// </summary>
        protected void BuildObjectTree(Dictionary<int, List<int>> relDic)
        {
            foreach (var kvp in relDic)
            {
                var parent = _objects[kvp.Key];
                var children = kvp.Value.Select(id => _objects[id]);
                foreach (var child in children)
                {
                    parent.AddChild(child);
                }
            }
        }

        /// <summary>
        /// Runs after BuildObjectTree because CheckReference walks the tree. Links pointing at
        /// their own id, at an id not in the cache, or refused by CheckReference are left without a
        /// target.
        /// </summary>
        protected void BuildReference(Dictionary<TRefObject, int> dicRef)
        {
            foreach (var kvp in dicRef)
            {
                TObject realObj = default(TObject);
                if (kvp.Key.ID != kvp.Value && _objects.TryGetValue(kvp.Value, out realObj) && CheckReference(kvp.Key, realObj) == OpcLinkResult.Success)
                {
                    kvp.Key.SetReference(realObj);
                    AddReference(kvp.Key);
                }
            }
        }

        /// <summary>
        /// Reads a row in GetObjectsQuery column order. A NULL ParentID becomes -1, so AddToRelDic
        /// records no parent; a NULL or 0 RealID becomes -1, meaning no link. Links are only
        /// recorded in refDic here, because their targets may come later in the result set.
        /// </summary>
        protected TObject LoadObject(Dictionary<int, List<int>> relDic, Dictionary<TRefObject, int> refDic, IDataRecord record)
        {
            var id = record.GetInt32(0);
            var parentID = record.SafeGetInt(1, -1);
            var name = record.GetString(2).Trim();
            var definitionID = record.GetInt32(3);
            var number = record.GetInt16(4);
            var description = record.SafeGetString(5);
            var realId = record.SafeGetInt(6, 0);
            if (realId == 0)
                realId = -1;
            var updated = record.GetBoolean(7);
            var definition = Dictionary.ObjectsDefinition[definitionID];
            AddToRelDic(relDic, parentID, id);
            if (definition.Type == ObjectType.Link)
            {
                var refObj = _refObjectCreator(id, number, name, description, definition);
                refObj.SetInternals(this);
                // Keyed by the link instance; BuildReference resolves these once every row is
                // read.
                refDic[refObj] = realId;
                return refObj;
            }
            var @object = _objectCreator(id, number, name, description, definition);
            @object.SetInternals(this);
            return @object;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Raises PropertyCreated for every property made, loaded rows included; handler exceptions
        /// are swallowed so one handler cannot abort a load or an add.
        /// </summary>
        TProperty CreatePropertyInstance(TObject parent, IOpcPropertyDefinition definition, int id, object value, DateTime timestamp, Valnevia.Data.Space.Quality quality, bool updated = false, SeasonType season = SeasonType.NA)
        {
            var prop = _propertyCreator(id, parent, definition, value, timestamp, quality, updated, season);
            if (PropertyCreated != null)
            {
                try
                {
                    SpaceObjectExtensions.Raise(new PropertyCreatedArgs(prop), this, ref PropertyCreated);
                }
                catch (Exception) { }
            }
            return prop;
        }

        /// <summary>
        /// Parameter order here is the index order SaveProperty fills: value, timestamp, quality,
        /// season, updated, id.
        /// </summary>
        private void SetupUpdatePropertyCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = "UPDATE [Property] "
                + "SET [Value] = @value, [TimeStamp] = @timestamp, [Quality] = @quality, [Season] = @season, [Updated] = @updated "
                + "WHERE [ID] = @PID;";

            const int fSize = 0;

            AddParameter(command, ValueParameter, DbType.String, fSize);
            AddTimestampParameter(command);
            AddParameter(command, QualityParameter, DbType.Int32, fSize);
            AddParameter(command, "@season", DbType.Int16, fSize);
            AddParameter(command, "@updated", DbType.Boolean, fSize);
            AddParameter(command, "@PID", DbType.Int32, fSize);
                        
            command.Transaction = transaction;
        }

        /// <summary>
        /// Добавляет в команду параметр типа времени.
        /// Для Jet и SQLServer Compact это double; для остальных DB.DateTime2.
        /// </summary>
        /// <param name="command"></param>
        private void AddTimestampParameter(IDbCommand command)
        {
            // Adds nothing for any other database type.
            switch (_dbType)
            {
                case DataBaseType.dbJet:
                case DataBaseType.dbSqlCe: //OLE Automation date timestamp
                    AddParameter(command, TimestampParameter, DbType.Double);
                    break;
                case DataBaseType.dbSql:
                case DataBaseType.dbPostgreSql:
                    AddParameter(command, TimestampParameter, DbType.DateTime2);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Добавляет информацию о новом объекте в БД
        /// </summary>
        /// <param name="connection">Соединение с БД</param>
        /// <param name="parent">Родительский объект</param>
        /// <param name="definition">Тип объекта</param>
        /// <param name="name">Имя объекта</param>
        /// <param name="description">Описание объекта</param>
        /// <param name="number">Номер объекта</param>
        /// <param name="allProperties">Создавать все свойства объекта (true) или только с атрибутом Required (false)</param>
        /// <param name="childId">Id добавленного объекта</param>
        /// <returns>true - выполнено успешно, false - отказ</returns>
        private bool AddToBase(IDbConnection connection, TObject parent, IOpcObjectDefinition definition, string name, string description, int number, bool allProperties, out int childId)
        {
            // Inserts the object row and then one row per selected property definition with its
            // default value, all in one transaction, so a failure at any step leaves no partial
            // object. On failure childId is 0 and false is returned.
            childId = 0;
            if (!CheckConnection(connection))
                return false;
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        try
                        {
                            SetupInsertObjectCommand(command, transaction);
                            childId = InsertObject(connection, command, parent, definition, name, description, number);

                            // A definition with 5 properties of which 2 are Required gives 2
                            // property rows when allProperties is false and 5 when it is true.
                            var properties = definition.Properties.Where(p => (allProperties || p.Required));
                            using (var propCommand = connection.CreateCommand())
                            {
                                SetupInsertPropertyCommand(propCommand, transaction);
                                foreach (var p in properties)
                                {
                                    InsertProperty(connection, propCommand, childId, p);
                                }
                            }
                            transaction.Commit();
                            return true;
                        }
                        catch (Exception e)
                        {
                            // Rollback is tried only on an open connection and its own errors are
                            // dropped, so the original failure is what gets reported.
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            childId = 0;
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет информацию о новом объекте в БД
        /// </summary>
        /// <param name="connection">Соединение с БД</param>
        /// <param name="parent">Родительский объект</param>
        /// <param name="definition">Тип объекта</param>
        /// <param name="name">Имя объекта</param>
        /// <param name="description">Описание объекта</param>
        /// <param name="number">Номер объекта</param>
        /// <param name="properties">Свойства объекта</param>
        /// <param name="childId">Id добавленного объекта</param>
        /// <returns>true - выполнено успешно, false - отказ</returns>
        private bool AddToBase(IDbConnection connection, TObject parent, IOpcObjectDefinition definition, string name, string description, int number, ObjectPropertyArg[] properties, out int childId)
        {
            // Same transaction shape as the overload above, but the property rows come from the
            // supplied arguments, with null entries skipped.
            childId = 0;
            if (!CheckConnection(connection))
                return false;
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        try
                        {
                            SetupInsertObjectCommand(command, transaction);
                            childId = InsertObject(connection, command, parent, definition, name, description, number);

                            using (var propCommand = connection.CreateCommand())
                            {
                                SetupInsertPropertyCommand(propCommand, transaction);
                                foreach (var p in properties.Where(p => p != null))
                                {
                                    InsertProperty(connection, propCommand, childId, p.PropertyDefinition, p.Value, p.Timestamp, p.Quality);
                                }
                            }
                            transaction.Commit();
                            return true;
                        }
                        catch (Exception e)
                        {
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            childId = 0;
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет в базу свойства объекта
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="parent"></param>
        /// <param name="properties"></param>
        /// <returns> Id добавленных свойств</returns>
        private int[] AddPropertiesToBase(IDbConnection connection, TObject parent, params ObjectPropertyArg[] properties)
        {
            // Returns ids parallel to properties, with -1 for null entries and for inserts that
            // threw; those failures do not stop the others. Returns null when the connection
            // cannot be opened or the commit fails.
            if (!CheckConnection(connection))
                return null;
            var pIds = new int[properties.Length];
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        SetupInsertPropertyCommand(command, transaction);
                        for (var i = 0; i < pIds.Length; i++)
                        {
                            try
                            {
                                if (properties[i] != null)
                                    pIds[i] = InsertProperty(connection, command, parent.ID, properties[i].PropertyDefinition, properties[i].Value,
                                            properties[i].Timestamp, properties[i].Quality);
                                else
                                    pIds[i] = -1;
                            }
                            catch (Exception)
                            {
                                pIds[i] = -1;
                            }
                        }
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            return null;
                        }
                    }
                }
            }
            return pIds;
        }

        private IDbCommand AddParameter(IDbCommand command, string name, DbType type, int size = 0)
        {
            command.Parameters.Add(CreateParameter(command, name, type));
            return command;
        }

        /// <summary>
        /// Parameter order matches InsertPropertyQuery and the indexes both InsertProperty
        /// overloads fill: parent id, definition id, value, timestamp, quality.
        /// </summary>
        private void SetupInsertPropertyCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = InsertPropertyQuery;
            const int fSize = 0;
            AddParameter(command, ParentIdParameter, DbType.Int32, fSize);
            AddParameter(command, PropertyIdParameter, DbType.Int32, fSize);
            // _valueFieldSize is the Value column size learned on the first Load, 0 before that.
            AddParameter(command, ValueParameter, DbType.String, _valueFieldSize);
            AddTimestampParameter(command);
            AddParameter(command, QualityParameter, DbType.Int16, fSize);
            command.Transaction = transaction;
        }

        private int InsertProperty(IDbConnection connection, IDbCommand command, int objectId, IOpcPropertyDefinition propertyType)
        {
            // Configuration properties start with Good quality and all others with Uncertain; the
            // value is the definition default encoded as a string, and the timestamp is the
            // current UTC time.
            var quality = OpcPropertyExtentions.IsConfig(propertyType) ? Quality.Good : Quality.Uncertain;
            (command.Parameters[0] as IDbDataParameter).Value = objectId;
            (command.Parameters[1] as IDbDataParameter).Value = propertyType.ID;
            (command.Parameters[2] as IDbDataParameter).Value = Valnevia.Data.Space.Utils.EncodedValue(propertyType.DefaultValue, propertyType.ValueType);
            (command.Parameters[3] as IDbDataParameter).Value = GetTimestamp(DateTime.UtcNow);
            (command.Parameters[4] as IDbDataParameter).Value = (short)(int)quality;
            command.ExecuteNonQuery();
            // The new id is read on the same connection and transaction right after the insert.
            return GetPropertyIdentity(connection, command.Transaction);
        }

        private int InsertProperty(IDbConnection connection, IDbCommand command, int objectId, IOpcPropertyDefinition propertyType, object value, DateTime timestamp, Quality quality)
        {
            (command.Parameters[0] as IDbDataParameter).Value = objectId;
            (command.Parameters[1] as IDbDataParameter).Value = propertyType.ID;
            // Supplied values pass CheckAndFixValue before encoding.
            value = CheckAndFixValue(propertyType, value);
            (command.Parameters[2] as IDbDataParameter).Value = Valnevia.Data.Space.Utils.EncodedValue(value, propertyType.ValueType);
            (command.Parameters[3] as IDbDataParameter).Value = GetTimestamp(timestamp);
            (command.Parameters[4] as IDbDataParameter).Value = (short)(int)quality;
            command.ExecuteNonQuery();
            return GetPropertyIdentity(connection, command.Transaction);
        }

        object CheckAndFixValue(IOpcPropertyDefinition propertyType, object value)
        {
            // String_List values longer than 70 bytes are replaced by an empty array: 70 bytes are
            // kept, 71 become empty. Values of any other ValueType pass through unchanged.
            if (propertyType.ValueType == OpcPropertyValueType.String_List && (value as byte[]).Length > 70)
                return new byte[0];
            return value;
        }

        /// <summary>
        /// Fills the insert command and returns the new row's id. The error is logged here and
        /// rethrown so the calling AddToBase rolls the whole transaction back.
        /// </summary>
        private int InsertObject(IDbConnection connection, IDbCommand command, TObject parent, IOpcObjectDefinition definition, string name, string description, int number)
        {
            try
            {
                name = name ?? string.Empty;
                // Name and description are cut to the column sizes learned on load: with a
                // 50-character column, a 60-character name keeps its first 50 characters.
                if (name.Length > _objectNameFieldSize)
                    name = name.Substring(0, _objectNameFieldSize);
                description = description ?? string.Empty;
                if (description.Length > _objectDescriptionFieldSize)
                    description = description.Substring(0, _objectDescriptionFieldSize);
                (command.Parameters[0] as IDbDataParameter).Value = name;
                (command.Parameters[4] as IDbDataParameter).Value = number;
                (command.Parameters[1] as IDbDataParameter).Value = parent.ID;
                (command.Parameters[2] as IDbDataParameter).Value = definition.ID;
                (command.Parameters[3] as IDbDataParameter).Value = description;
                command.ExecuteNonQuery();
                return GetObjectIdentity(connection, command.Transaction);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Сбой при добавлении объекта '{DefName}' в объект '{ParentName}', id = {Id}", definition.Name, parent.Name, parent.ID);
                throw;
            }
        }

        private int GetPropertyIdentity(IDbConnection connection, IDbTransaction transaction)
        {
            using (var identityCommand = connection.CreateCommand())
            {
                if (_dbType == DataBaseType.dbSql)
                    identityCommand.CommandText = PropertyIdentityQuery;
                else if (_dbType == DataBaseType.dbPostgreSql)
                    identityCommand.CommandText = PropertyIdentityQuery_PG;
                else
                    identityCommand.CommandText = IdentityQuery;

                identityCommand.Transaction = transaction;
                return Convert.ToInt32(identityCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// Same choice as GetPropertyIdentity, for the Object table.
        /// </summary>
        private int GetObjectIdentity(IDbConnection connection, IDbTransaction transaction)
        {
            using (var identityCommand = connection.CreateCommand())
            {
                if (_dbType == DataBaseType.dbSql)
                    identityCommand.CommandText = ObjectIdentityQuery;
                else if (_dbType == DataBaseType.dbPostgreSql)
                    identityCommand.CommandText = ObjectIdentityQuery_PG;
                else
                    identityCommand.CommandText = IdentityQuery;
                identityCommand.Transaction = transaction;
                return Convert.ToInt32(identityCommand.ExecuteScalar());
            }
        }

        /// <summary>
        /// Parameter order matches the indexes InsertObject fills: name, parent id, type id,
        /// description, number.
        /// </summary>
        private void SetupInsertObjectCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = InsertObjectQuery;
            const int fSize = 0;
            AddParameter(command, NameParameter, DbType.String, fSize);
            AddParameter(command, ParentIdParameter, DbType.Int32, fSize);
            AddParameter(command, TypeIdParameter, DbType.Int32, fSize);
            AddParameter(command, DescriptionParameter, DbType.String, fSize);
            AddParameter(command, NumberParameter, DbType.Int32, fSize);
            command.Transaction = transaction;
        }

        /// <summary>
        /// Загружает свойства объекта из БД
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="objectId"></param>
        private void LoadProperties(IDbConnection connection, int objectId)
        {
            // Reads every property row of one object; used right after an object insert so the
            // cache gets the rows AddToBase just wrote.
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetObjectPropertiesQuery;
                AddParameter(command, ParentIdParameter, DbType.Int32);
                (command.Parameters[ParentIdParameter] as IDbDataParameter).Value = objectId;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        LoadProperty(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Full property load used by Load, with progress reported per row.
        /// </summary>
        private void LoadProperties(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetPropertiesQuery;
                using (var reader = command.ExecuteReader())
                {
                    // The Value column size is taken from the reader schema only once; GetValue
                    // and the insert command use it.
                    if (_valueFieldSize == 0)
                    {
                        var schemaRow = reader.GetSchemaTable().Rows[PropertyValueIndex];
                        _valueFieldSize = Convert.ToInt32(schemaRow[ColumnSizeField]);
                    }
                    while (reader.Read())
                    {
                        LoadProperty(reader);
                        ++_processedRows;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                    }
                }
            }
        }

        /// <summary>
        /// Шифрует значение свойства с паролем CryptPropertyPwd
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string EncryptPropertyValue(string value)
        {
            // Mirror of DecryptPropertyValue: empty input and failures return the value unchanged,
            // so a value may be stored unencrypted.
            if (String.IsNullOrEmpty(value))
                return value;
            try
            {
                return CryptoAPI.Encrypt(value, CryptPropertyPwd);
            }
            catch (Exception)
            {
                return value;
            }
        }


        /// <summary>
        /// Reads all object rows into _objects, remembering parent ids and link targets, then
        /// builds the tree and resolves links once every object exists. If several rows are of Root
        /// type, the last one read becomes Root.
        /// </summary>
        private void LoadObjects(IDbConnection connection)
        {
            var relDic = new Dictionary<int, List<int>>();
            var refDic = new Dictionary<TRefObject, int>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetObjectsQuery;
                using (var reader = command.ExecuteReader())
                {
                    // Name and description column sizes are read from the schema once and later
                    // used to truncate on insert and update.
                    if (_objectNameFieldSize == 0)
                    {
                        var schemaTable = reader.GetSchemaTable();
                        var schemaRow = schemaTable.Rows[ObjectNameIndex];
                        _objectNameFieldSize = Convert.ToInt32(schemaRow[ColumnSizeField]);
                        schemaRow = schemaTable.Rows[ObjectDescriptionIndex];
                        _objectDescriptionFieldSize = Convert.ToInt32(schemaRow[ColumnSizeField]);
                    }
                    while (reader.Read())
                    {
                        var @object = LoadObject(relDic, refDic, reader);
                        _objects[@object.ID] = @object;
                        if (@object.Definition.Type == ObjectType.Root)
                            Root = @object;
                        ++_processedRows;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                    }
                }
            }
            BuildObjectTree(relDic);
            BuildReference(refDic);
        }

        /// <summary>
        /// Decides whether obj may point at realObj. A null target is allowed and means unlink, and
        /// a link target gives ReferenceOnReference. CyclycReference is returned when IsChildFor
        /// reports obj under the target, or when walking the target's subtree and its links reaches
        /// obj.
        /// </summary>
        private OpcLinkResult CheckReference(TRefObject obj, IOpcObject realObj)
        {
            if (realObj == null)
                return OpcLinkResult.Success;
            if (realObj.Definition.Type == ObjectType.Link)
                return OpcLinkResult.ReferenceOnReference;
            if (obj.IsChildFor(realObj))
                return OpcLinkResult.CyclycReference;
            if (IsRecursiveReference(realObj, obj))
                return OpcLinkResult.CyclycReference;
            return OpcLinkResult.Success;
        }

        private bool IsRecursiveReference(IOpcObject realObj, IOpcObject refObj)
        {
            return IsRecursiveReferenceInternal(realObj, refObj);
        }

        /// <summary>
        /// Depth-first walk of obj's subtree. At each link it also follows the linked object, and
        /// reports true when that object is refObj or refObj IsChildFor it. Example: A holds a link
        /// to B, and a new link L under B would point at A; walking A reaches the link to B, and
        /// since L.IsChildFor(B) reports true, the result is true.
        /// </summary>
        bool IsRecursiveReferenceInternal(IOpcObject obj, IOpcObject refObj)
        {
            if (obj.Definition.Type == Data.Space.Opc.ObjectType.Link)
            {
                var rss = ((IOpcRefObject)obj).RealObject;
                if (rss != null)
                {
                    if (refObj.ID == rss.ID || refObj.IsChildFor(rss) || IsRecursiveReferenceInternal(rss, refObj))
                        return true;
                }
            }
            foreach (var ch in obj.Children)
            {
                if (IsRecursiveReferenceInternal(ch, refObj))
                    return true;
            }
            return false;
        }

        private void AddToRelDic(Dictionary<int, List<int>> relDic, int parentId, int id)
        {
            // Negative parent ids, that is rows with a NULL ParentID, are not recorded.
            if (parentId < 0)
                return;
            List<int> keys;
            if (!relDic.TryGetValue(parentId, out keys))
            {
                keys = new List<int>();
                relDic[parentId] = keys;
            }
            keys.Add(id);
        }

        private object GetTimestamp(TProperty property)
        {
            return GetTimestamp(property.Timestamp);
        }

        /// <summary>
        /// Jet and SQL CE get an OLE Automation date (a double). SQL Server gets the DateTime itself,
        /// PostgreSQL its wall time with no kind (a timestamp column takes no UTC kind). Any other type throws.
        /// </summary>
        private object GetTimestamp(DateTime timestamp)
        {
            switch (_dbType)
            {
                case DataBaseType.dbJet:
                case DataBaseType.dbSqlCe: return timestamp.ToOADate();
                case DataBaseType.dbSql: return timestamp;
                case DataBaseType.dbPostgreSql: return DateTime.SpecifyKind(timestamp, DateTimeKind.Unspecified);
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Формирует строку по значению свойства для записи в базу
        /// </summary>
        /// <param name="property">Свойство</param>
        /// <returns></returns>
        private string GetValue(TProperty property)
        {
            // Encodes the fixed value and cuts it to the Value column size when that size is
            // known: with 255, a 300-character string keeps 255 characters.
            var value = CheckAndFixValue(property.Definition, property.Value);
            var strValue = string.Empty;
            strValue = Valnevia.Data.Space.Utils.EncodedValue(value, property.Definition.ValueType);
            if (_valueFieldSize != 0 && strValue.Length > _valueFieldSize)
                strValue = strValue.Substring(0, _valueFieldSize);
            return strValue;
        }

        /// <summary>
        /// Fills the update command in the parameter order SetupUpdatePropertyCommand sets. The
        /// value is encoded, cut to size, and then encrypted for protected definitions. Errors are
        /// logged and rethrown to the caller's per-property handler.
        /// </summary>
        private void SaveProperty(TProperty property, IDbCommand command)
        {
            var strValue = "";
            try
            {
                strValue = GetValue(property);
                if (property.Definition.Protected)
                {
                    strValue = EncryptPropertyValue(strValue);
                }
                (command.Parameters[0] as IDbDataParameter).Value = strValue;
                (command.Parameters[1] as IDbDataParameter).Value = GetTimestamp(property);
                (command.Parameters[2] as IDbDataParameter).Value = (short)property.Quality;
                (command.Parameters[3] as IDbDataParameter).Value = (int)property.Season;
                (command.Parameters[4] as IDbDataParameter).Value = property.Updated;
                (command.Parameters[5] as IDbDataParameter).Value = property.ID;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при записи в базу свойства {DefName} id={Pid}, value = {ValueString}", property.Definition.Name, property.ID, strValue);
                throw;
            }
        }

        /// <summary>
        /// Reopens a connection that is not open. A failed open is logged, reported through
        /// NotifyConnectionFailed and returned as false; callers then skip their transaction.
        /// </summary>
        private bool CheckConnection(IDbConnection connection)
        {
            if (connection.State != ConnectionState.Open)
            {
                try
                {
                    connection.Open();
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Ошибка при открытии соединения с базой: ");
                    NotifyConnectionFailed(e.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The target id comes first, then the link id, matching the parameters of SetLinkQuery.
        /// </summary>
        private void SetupSetLinkCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = SetLinkQuery;
            command.Transaction = transaction;
            AddParameter(command, RealIdParameter, DbType.Int32);
            AddParameter(command, IdParameter, DbType.Int32);
        }

        private void SetupDeletePropertiesCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = DeletePropertyQuery;
            AddParameter(command, IdParameter, DbType.Int32);
            command.Transaction = transaction;
        }

        private void SetupDeleteObjectsCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = DeleteObjectQuery;
            AddParameter(command, IdParameter, DbType.Int32);
            command.Transaction = transaction;
        }

        /// <summary>
        /// Deletes all ids in one transaction. An exception from a delete statement is not caught
        /// here and reaches DeleteProperties, while a failed commit is rolled back and returns
        /// false.
        /// </summary>
        private bool DeletePropertiesFromBase(IDbConnection connection, IEnumerable<int> propertyIds)
        {
            if (!CheckConnection(connection))
                return false;
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    DeletePropertiesFromBase(connection, propertyIds, transaction);
                    try
                    {
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Сбой при удалении свойств");
                        if (connection.State == ConnectionState.Open)
                        {
                            try
                            {
                                transaction.Rollback();
                            }
                            catch (Exception) { }
                        }
                        NotifyConnectionFailed(e.Message);
                        return false;
                    }
                    return true;
                }
            }
        }

        private bool DeletePropertiesFromBase(IDbConnection connection, IEnumerable<int> propertyIds, IDbTransaction transaction)
        {
            using (var command = connection.CreateCommand())
            {
                SetupDeletePropertiesCommand(command, transaction);
                foreach (var pid in propertyIds)
                {
                    (command.Parameters[0] as IDbDataParameter).Value = pid;
                    command.ExecuteNonQuery();
                }
            }
            return true;
        }

        /// <summary>
        /// Reads back the rows just inserted by AddPropertiesToBase. The ids are integers joined
        /// into an IN list, with -1 entries left out: [41, -1, 42] gives IN (41, 42).
        /// </summary>
        private void LoadProperties(IDbConnection connection, int[] pIds)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT [ID], [ParentID], [PropertyID], [Value], [TimeStamp], [Quality], [Season], [Updated] " +
                    "FROM [Property] WHERE [ID] IN (" + string.Join(", ", pIds.Where(p => p != -1).ToArray()) + ")";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        LoadProperty(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the given objects in one transaction; a failed commit is rolled back and returns
        /// false, and the cache is left to the caller.
        /// </summary>
        private bool DeleteObjectsFromBase(IDbConnection connection, IEnumerable<IOpcObject> objects)
        {
            if (!CheckConnection(connection))
                return false;
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        SetupDeleteObjectsCommand(command, transaction);
                        foreach (var o in objects)
                        {
                            // Outside SQL CE one DELETE per given object is issued, and its child
                            // rows are left to the database schema.
                            if (_dbType != DataBaseType.dbSqlCe)
                            {
                                (command.Parameters[0] as IDbDataParameter).Value = o.ID;
                                command.ExecuteNonQuery();
                            }
                            else
                            {
                                //член SQLCE всё является внешними ключами без ON DELETE CASCADE
                                //поэтому предварительно обходим все дочерние объекты
                                DeleteObjectFromBaseRecursive(o, command);
                            }
                        }
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Сбой при удалении объектов: ");
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        //Неэффективно, зато надёжно
        void DeleteObjectFromBaseRecursive(IOpcObject @object, IDbCommand command)
        {
            // Deletes children before their parent, so no child row is left referring to a deleted
            // parent. A link's children are not walked; only its own row is deleted.
            if (!(@object is IOpcRefObject))
            {
                foreach (var child in @object.Children)
                {
                    DeleteObjectFromBaseRecursive(child, command);
                }
            }
            (command.Parameters[0] as IDbDataParameter).Value = @object.ID;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Callers hold _guard. Builds the instance with the link or plain creator, attaches it to
        /// parent, caches it, loads its database properties, and raises ObjectCreated while still
        /// under the lock. A new link is not entered in _refObjects until SetLink.
        /// </summary>
        TObject CreateObjectInstanceAndLoadProperties(TObject parent, IOpcObjectDefinition definition, string name, string description, int number, int childId)
        {
            var child = definition.Type == ObjectType.Link
                ? (TObject)_refObjectCreator(childId, number, name, description, definition)
                : _objectCreator(childId, number, name, description, definition);
            child.SetInternals(this);
            parent.AddChild(child);
            _objects[child.ID] = child;

            if (_connection != null)
            {
                LoadProperties(_connection, child.ID); ;
            }
            if (ObjectCreated != null)
            {
                SpaceObjectExtensions.Raise(new ObjectCreatedArgs(parent, child), this, ref ObjectCreated);
            }
            return child;
        }

        /// <summary>
        /// Size is set only when non-zero, which leaves the provider default otherwise.
        /// </summary>
        IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type, int size = 0)
        {
            var param = command.CreateParameter();
            param.ParameterName = name;
            param.DbType = type;
            if (size != 0)
                param.Size = size;
            return param;
        }

        #endregion

        #region Background processing

        /// <summary>
        /// Runs on a pool task until all three queues are empty. Each pass takes up to 10000
        /// property ids, 1000 objects and 1000 object-data items; any non-empty batch, even one
        /// that failed and was requeued, makes it pass again at once.
        /// </summary>
        void ProcessQueue()
        {
            do
            {
                // While the background connection cannot open, the loop sleeps one second and
                // tries again; continue in a do-while jumps to the always-true condition, so the
                // task keeps retrying.
                if (!CheckConnection(_backgroundConnection))
                {
                    Thread.Sleep(1000);
                    continue;
                }
                // Обрабатываем очередь объектов
                try
                {
                    var propHaHaveChanges = ProcessPropertiesQueue(_backgroundConnection);
                    var objHaHaveChanges = ProcessObjectsQueue(_backgroundConnection);
                    var objDataHaHaveChanges = ProcessObjectDataQueue(_backgroundConnection);
                    // A batch taken means more may be waiting, so the emptiness check is skipped
                    // and the next pass starts.
                    if (propHaHaveChanges || objHaHaveChanges || objDataHaHaveChanges)
                        continue;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Сбой при обработке очередей записи в базу");
                    // Closing the connection makes the next CheckConnection reopen it.
                    SafeCloseConnection(_backgroundConnection);
                    NotifyConnectionFailed(e.Message);
                }
                // This exit test runs under _guard, like the enqueue in SaveChanges, so no item is
                // left queued with no task to drain it.
                lock (_guard)
                {
                    if (_propertyUpdates.IsEmpty && _objectUpdates.IsEmpty && _objectDataUpdates.IsEmpty)
                    {
                        _processingTask = null;
                        _updatesProcessed.Set();
                        break;
                    }
                }

            } while (true);
        }

        private void SafeCloseConnection(IDbConnection connection)
        {
            try
            {
                connection.Close();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Cбой при попытке закрыть соединение к БД");
            }
        }

        /// <summary>
        /// Raised only when there are subscribers and more than a minute has passed since the last
        /// raise; failures inside that minute are dropped, not queued. The first failure always
        /// passes, since _notifyFailedTime starts at its default value.
        /// </summary>
        void NotifyConnectionFailed(string errorMessage)
        {
            if (ConnectionFailed != null)
            {
                if ((DateTimeOffset.Now - _notifyFailedTime).TotalMinutes > 1)
                {
                    _notifyFailedTime = DateTimeOffset.Now;
                    SpaceObjectExtensions.Raise(new ConnectionFailArg(ConnectionString, errorMessage), this, ref ConnectionFailed);
                }
            }
        }

        /// <summary>
        /// Writes up to 1000 queued objects in one transaction on the given connection. If any
        /// write or the commit fails, the whole batch is requeued and rolled back. Returns true
        /// whenever a batch was taken, successful or not.
        /// </summary>
        bool ProcessObjectsQueue(IDbConnection connection)
        {
            TObject[] objectIDs;
            lock (_guard)
            {
                objectIDs = _objectUpdates.Get(1000);
                if (objectIDs.Length == 0)
                    return false;
            }
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        SetupUpdateObjectCommand(command, transaction);
                        try
                        {
                            foreach (var obj in objectIDs)
                            {
                                SaveObject(obj, command);
                            }
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Сбой при записи объектов в базу: ");
                            // Requeued entries are retried by the next pass of ProcessQueue.
                            _objectUpdates.Add(objectIDs);
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                        }
                    }
                }
            }
            return true;
        }

        void SaveObjectData(IDbCommand command, int id, byte[] data)
        {
            if (_dbType == DataBaseType.dbJet)
            {
                var encodedData = Valnevia.Data.Space.Utils.EncodeArrayData(data);
                command.CommandText = $"UPDATE [Object] SET UserData='{encodedData}' WHERE ID={id}";
            }
            else
            {
                command.CommandText = $"UPDATE [Object] SET UserData=@data WHERE ID={id}";
                (command.Parameters[0] as IDbDataParameter).Value = data;
            }
            try
            {
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                var @object = ObjectByID(id);
                if (@object != null)
                    _logger.LogError(e, "Ошибка при записи данных объекта '{0}', тип объекта: {1}, размер данных: {2}", @object.FullName, @object.Definition.Name, data.Length);
                else
                    _logger.LogError(e, "Ошибка при записи данных объекта id={0}, размер данных: {1}:", id, data.Length);
            }
        }

        /// <summary>
        /// Writes up to 1000 queued data blocks in one transaction with one shared command whose
        /// text is replaced per item. A failed commit requeues the batch.
        /// </summary>
        bool ProcessObjectDataQueue(IDbConnection connection)
        {
            ObjectData[] objectData;
            lock (_guard)
            {
                objectData = _objectDataUpdates.Get(1000);
                if (objectData.Length == 0)
                    return false;
            }
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        AddParameter(command, "@data", DbType.Binary, 8 * 1000);
                        foreach (var d in objectData)
                        {
                            SaveObjectData(command, d.Id, d.Data);
                        }
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Сбой при записи данных объектов в базу: ");
                            _objectDataUpdates.Add(objectData);
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Names and descriptions longer than their columns are cut, and the cut value is written
        /// back to the object so the cache matches the row.
        /// </summary>
        void SaveObject(TObject @object, IDbCommand command)
        {
            try
            {
                var name = @object.Name ?? string.Empty;
                if (name.Length > _objectNameFieldSize)
                {
                    name = name.Substring(0, _objectNameFieldSize);
                    @object.Name = name;
                }
                var description = @object.Description ?? string.Empty;
                if (description.Length > _objectDescriptionFieldSize)
                {
                    description = description.Substring(0, _objectDescriptionFieldSize);
                    @object.Description = description;
                }
                (command.Parameters[0] as IDbDataParameter).Value = name;
                (command.Parameters[1] as IDbDataParameter).Value = description;
                (command.Parameters[2] as IDbDataParameter).Value = @object.Number;
                (command.Parameters[3] as IDbDataParameter).Value = @object.Definition.ID;
                (command.Parameters[4] as IDbDataParameter).Value = @object.ID;
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Ошибка при обновлении объекта в базе {@object.Name} id={@object.ID}");
                throw;
            }
        }

        /// <summary>
        /// Parameter order matches SaveObject: name, description, number, type, id.
        /// </summary>
        private void SetupUpdateObjectCommand(IDbCommand command, IDbTransaction transaction)
        {
            command.CommandText = "UPDATE [Object] " +
                        "SET " +
                        "[Name] = @name, [Description] = @description, [Number] = @number, [Type] = @type " +
                        "WHERE [ID] = @oid;";
            const int fSize = 0;
            AddParameter(command, NameParameter, DbType.String, fSize);
            AddParameter(command, DescriptionParameter, DbType.String, fSize);
            AddParameter(command, NumberParameter, DbType.Int32, fSize);
            AddParameter(command, "@type", DbType.Int32, fSize);
            AddParameter(command, "@oid", DbType.Int32, fSize);
            command.Transaction = transaction;
        }

        /// <summary>
        /// Writes up to 10000 queued properties in one transaction, each with its value as cached
        /// at that moment. Ids whose property was deleted in the meantime are skipped. A failed
        /// commit requeues every id of the batch.
        /// </summary>
        bool ProcessPropertiesQueue(IDbConnection connection)
        {
            int[] propertyIDs;
            lock (_guard)
            {
                propertyIDs = _propertyUpdates.Get(10000);
                if (propertyIDs.Length == 0)
                    return false;
            }
            lock (_transactionGuard)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        SetupUpdatePropertyCommand(command, transaction);
                        foreach (var pid in propertyIDs)
                        {
                            var property = PropertyByID(pid);
                            if (property == null)
                                continue;
                            try
                            {
                                SaveProperty(property, command);
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception err)
                            {
                                _logger.LogError(err, "Сбой при записи свойства {0} значение {1} в базу: ", property.Definition.Name, property.Definition.Protected ? "***" : GetValue(property));
                                // A failed statement is only logged, as for object data, so a value
                                // that can never be written is not retried forever; a failed commit
                                // puts the whole batch back below.
                            }
                        }
                        try
                        {
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Сбой при записи свойств в базу: ");
                            _propertyUpdates.Add(propertyIDs);
                            if (connection.State == ConnectionState.Open)
                            {
                                try
                                {
                                    transaction.Rollback();
                                }
                                catch (Exception) { }
                            }
                            NotifyConnectionFailed(e.Message);
                        }
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Removes the object and its properties from the caches. A link only leaves its target's
        /// incoming list, and its children are not visited. A plain object raises ObjectDeleted,
        /// unhooks every link pointing at it, passes each of them to UpdateRefObject, and recurses
        /// into its children. Database rows are not touched here.
        /// </summary>
        void DeleteFromCacheRecursive(IOpcObject @object)
        {
            IEnumerable<TObject> links;
            lock (_guard)
            {
                // Removal comes before ObjectDeleted, so handlers already find the object missing
                // from ObjectByID.
                _objects.Remove(@object.ID);
                foreach (var prop in @object.Properties)
                {
                    _properties.Remove(prop.ID);
                }
            }
            if (@object is IOpcRefObject)
            {
                RemoveReference((TRefObject)@object);
            }
            else
            {
                if (ObjectDeleted != null)
                {
                    SpaceObjectExtensions.Raise(new ObjectEventArgs(@object), this, ref ObjectDeleted);
                }
                links = GetIncomingLinks(@object.ID);
                if (links.Any())
                {
                    foreach (var ln in links)
                    {
                        (ln as IOpcRefObject)?.SetReference(null);
                        // Lets the holder of the callback react to the cleared link; this method
                        // does not change that link's row.
                        UpdateRefObject?.Invoke(ln);
                    }
                    _refObjects.Remove(@object.ID);
                }
                foreach (var child in @object.Children)
                {
                    DeleteFromCacheRecursive(child);
                }
            }
        }

        /// <summary>
        /// Optional callback for each link cleared because its target was deleted from the cache.
        /// </summary>
        public Action<TObject> UpdateRefObject;

        #region Sql
        private const string GetLinksForObjectQuery = @"SELECT ID FROM [Object] WHERE RealID=";

        /// <summary>
        /// Column order is what LoadObject reads by position and what the Object*Index constants
        /// name.
        /// </summary>
        private const string GetObjectsQuery =
            "SELECT [ID], [ParentID], [Name], [Type], [Number], [Description], [RealID], [Updated] " +
            "FROM [Object]";

        //These fields indexes belong to object table
        public const int ObjectIdIndex = 0;
        public const int ObjectParentIdIndex = 1;
        public const int ObjectNameIndex = 2;
        public const int ObjectTypeIndex = 3;
        public const Int32 ObjectNumberIndex = 4;
        public const int ObjectDescriptionIndex = 5;
        public const int ObjectRealIDIndex = 6;
        public const int ObjectUpdatedIndex = 7;
        public const int ObjectUserDataIndex = 8;

        /// <summary>
        /// Column order is what LoadProperty reads by position; PropertyValueIndex picks the Value
        /// column from its schema.
        /// </summary>
        private const string GetPropertiesQuery =
           "SELECT [ID], [ParentID], [PropertyID], [Value], [TimeStamp], [Quality], [Season], [Updated] " +
           "FROM [Property]";

        //These fields indexes belong to property table
        public const int PropertyIdIndex = 0;
        public const int PropertyOwnerIdIndex = 1;
        public const int PropertyTypeIdIndex = 2;
        public const int PropertyValueIndex = 3;
        public const int PropertyTimestampIndex = 4;
        public const int PropertyQualityIndex = 5;
        public const int PropertySeasonIndex = 6;
        public const int PropertyUpdatedIndex = 7;

        /// <summary>
        /// Same columns as GetPropertiesQuery, so LoadProperty can read either.
        /// </summary>
        private const string GetObjectPropertiesQuery =
           "SELECT [ID], [ParentID], [PropertyID], [Value], [TimeStamp], [Quality], [Season], [Updated] " +
           "FROM [Property] " +
           "WHERE [ParentID] = @parentId";

        private const string GetObjectPropertyQuery =
           "SELECT [ID], [ParentID], [PropertyID], [Value], [TimeStamp], [Quality], [Season], [Updated] " +
           "FROM [Property] " +
           "WHERE [ID] = @pId";

        private const string GetObjectPropertyArrayQuery =
          "SELECT [ID], [ParentID], [PropertyID], [Value], [TimeStamp], [Quality], [Season], [Updated] " +
          "FROM [Property] " +
          "WHERE [ID] IN (@pId)";


        private const string DeletePropertyQuery =
           "DELETE FROM [Property] WHERE [ID] = @id";

        private const int DeletePropertyIdIndex = 0;

        private const string DeleteObjectQuery =
            "DELETE FROM [Object] WHERE [ID] = @id";

        private const int DeleteObjectIdIndex = 0;

        /// <summary>
        /// ID is left to the database; GetObjectIdentity reads it back.
        /// </summary>
        private const string InsertObjectQuery =
            "INSERT INTO [Object] ([Name], [ParentID], [Type], [Description], [Number])" +
            "VALUES(@name, @parentId, @typeId, @description, @number)";

        private const int InsertObjectNameIndex = 0;
        private const int InsertObjectParentIdIndex = 1;
        private const int InsertObjectTypeIdIndex = 2;
        private const int InsertObjectDescriptionIndex = 3;
        private const int InsertObjectNumberIndex = 4;

        private const string IdentityQuery =
            "SELECT @@IDENTITY";

        private const string ObjectIdentityQuery =
            "SELECT IDENT_CURRENT ('Object')";

        private const string PropertyIdentityQuery =
            "SELECT IDENT_CURRENT ('Property')";

        private const string ObjectIdentityQuery_PG =
            "SELECT currval(pg_get_serial_sequence('object','id'))";

        private const string PropertyIdentityQuery_PG =
            "SELECT currval(pg_get_serial_sequence('property','id'))";

        /// <summary>
        /// Season and Updated are not set, so new rows take whatever the columns default to.
        /// </summary>
        private const string InsertPropertyQuery =
            "INSERT INTO [Property] ([ParentID], [PropertyID], [Value], [TimeStamp], [Quality])" +
            "VALUES (@parentId, @propertyId, @value, @timestamp, @quality)";

        private const int InsertPropertyParentIdIndex = 0;
        private const int InsertPropertyPropertyIdIndex = 1;
        private const int InsertPropertyValueIndex = 2;
        private const int InsertPropertyTimestampIndex = 3;
        private const int InsertPropertyQualityIndex = 4;

        private const string SetLinkQuery = "UPDATE [Object] SET [RealID]=@readId WHERE ID=@id";

        private const int SetLinkIdIndex = 1;
        private const int SetLinkReadIdIndex = 0;

        #endregion
        #region Parameter names
        private const string IdParameter = "@id";
        private const string NameParameter = "@name";
        private const string ParentIdParameter = "@parentId";
        private const string PropIdParameter = "@pId";
        private const string TypeIdParameter = "@typeId";
        private const string DescriptionParameter = "@description";
        private const string NumberParameter = "@number";
        private const string PropertyIdParameter = "@propertyId";
        private const string ValueParameter = "@value";
        private const string TimestampParameter = "@timestamp";
        private const string QualityParameter = "@quality";
        private const string RealIdParameter = "@readId";

        private const string ColumnSizeField = "ColumnSize";
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor from the connection string.
        /// </summary>
        private readonly DataBaseType _dbType;

        /// <summary>
        /// Not readonly because Load replaces both dictionaries.
        /// </summary>
        private Dictionary<int, TProperty> _properties;
        private Dictionary<int, TObject> _objects;

        /// <summary>
        /// Maps a target object id to the links pointing at it; Load does not clear it.
        /// </summary>
        private readonly Dictionary<int, List<TObject>> _refObjects;

        private readonly UniqueQueue<int, int> _propertyUpdates;
        private readonly UniqueQueue<TObject, int> _objectUpdates;
        private readonly UniqueQueue<ObjectData, int> _objectDataUpdates;

        private readonly ManualResetEvent _updatesProcessed;

        /// <summary>
        /// _guard protects the caches, the queues and _processingTask. Where this code holds both
        /// locks, _transactionGuard is taken first.
        /// </summary>
        private readonly object _guard;
        private readonly object _readObjectDataGuard;
        /// <summary>
        /// Non-null while a drain task runs; set and cleared under _guard.
        /// </summary>
        private Task _processingTask;

        /// <summary>
        /// Column sizes read from the schema on the first Load; 0 until then.
        /// </summary>
        private int _valueFieldSize;
        private int _objectNameFieldSize;
        private int _objectDescriptionFieldSize;

        private readonly ObjectCreator _objectCreator;
        private readonly PropertyCreator _propertyCreator;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        private readonly RefObjectCreator _refObjectCreator;

        /// <summary>
        /// Serializes every database transaction on both connections, as well as the query in
        /// ReadObjectData.
        /// </summary>
        private readonly object _transactionGuard;
        #endregion

        #region DB loaders
        /// <summary>
        /// Null exactly in memory-only mode.
        /// </summary>
        private readonly IDbConnection _connection;
        private readonly IDbConnection _backgroundConnection;

        /// <summary>
        /// Progress state for Load; _processedRows counts object and property rows together.
        /// </summary>
        private Action<double> _progressReport;
        private int _totalRows;
        private int _processedRows;
        /// <summary>
        /// In-memory id source, advanced with Interlocked; used for the root and for every id in
        /// memory-only mode.
        /// </summary>
        private Int32 _objectIdent = 0;
        #endregion

        /// <summary>
        /// Time of the last ConnectionFailed raise; starts at the default value.
        /// </summary>
        DateTimeOffset _notifyFailedTime;

        /// <summary>
        /// Caller-supplied factories; these delegates are the only way this class makes object,
        /// link and property instances.
        /// </summary>
        public delegate TObject ObjectCreator(int id, int number, string name, string description, IOpcObjectDefinition definition);

        public delegate TRefObject RefObjectCreator(int id, int number, string name, string description, IOpcObjectDefinition definition);

        public delegate TProperty PropertyCreator(int id, TObject owner, IOpcPropertyDefinition definition, object value, DateTime timestamp, Valnevia.Data.Space.Quality quality, bool updated, SeasonType season);

        /// <summary>
        /// Queue item for WriteObjectData, queued by Id.
        /// </summary>
        class ObjectData
        {
            public int Id;
            public byte[] Data;
        }
    }
}
