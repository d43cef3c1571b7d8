/*
 * Builds an in-memory dictionary of enumerations, property definitions and object definitions by
 * reading a set of dictionary tables once, in the constructor. Load reads the enum headers and
 * their values first, then the properties, which link to enums. It then reads the two relation
 * tables and the objects, which link to properties and finally to each other as parents and
 * children. Every row read raises the shared _processedRows counter and, when a callback is given,
 * reports its ratio to the row total from DbUtils. Objects are indexed twice, by ID and by type
 * plus UserID, and AddObject keeps both indexes in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;

namespace Valnevia.Space.Dictionary.Opc
{
    public class OpcDictionary : IOpcSpaceDictionary
    {
        #region Перечисления перечислений

        private const string GetDicEnumsQuery = "SELECT [ID], [NAME] FROM [DicEnums]";

        private const int DicEnumsIdIndex = 0;
        private const int DicEnumsNameIndex = 1;

        #endregion

        #region Перечисления

        private const string GetEnumsQuery = "SELECT [ID], [ParentID], [Name], [Value], [ValueEnum], [ValueKP] FROM [Enums] ORDER BY [ParentID], [Value]";
        private const string GetEnumsQueryOld = "SELECT [ID], [ParentID], [Name], [Value] FROM [Enums] ORDER BY [ParentID], [Value]";

        private const int EnumsIdIndex = 0;
        private const int EnumsParentIdIndex = 1;
        private const int EnumsNameIndex = 2;
        private const int EnumsValueIndex = 3;
        private const int EnumsValueEnumIndex = 4;
        private const int EnumsValueKpIndex = 5;

        #endregion

        #region Свойства

        private const string GetDicPropertyQuery = "SELECT [ID], [Name], [Description], [DataType], [DefaultValue], [Required], [AccessRight], [EnumID], [UseMax], [MaxValue], [UseMin], [MinValue], [Editable], [Protect], [Invisible] FROM [DicProperty]";

        private const int DicPropertyIdIndex = 0;
        private const int DicPropertyNameIndex = 1;
        private const int DicPropertyDescriptionIndex = 2;
        private const int DicPropertyDataTypeIndex = 3;
        private const int DicPropertyDefaultValueIndex = 4;
        private const int DicPropertyRequiredIndex = 5;
        private const int DicPropertyAccessRightIndex = 6;
        private const int DicPropertyEnumIdIndex = 7;
        private const int DicPropertyUseMaxIndex = 8;
        private const int DicPropertyMaxValueIndex = 9;
        private const int DicPropertyUseMinIndex = 10;
        private const int DicPropertyMinValueIndex = 11;
        private const int DicPropertyEditableIndex = 12;
        private const int DicPropertyProtectIndex = 13;
        private const int DicPropertyInvisibleIndex = 14;

        #endregion

        #region Свойства объектов

        private const string GetRelPropertyObjectQuery = "SELECT [IDObject], [IDProperty] FROM [RelPropertyObject] ORDER BY [IDObject], [IDProperty]";

        private const int RelPropertyObjectOwnerIdIndex = 0;
        private const int RelPropertyObjectPropertyIdIndex = 1;

        #endregion

        #region Связи объектов

        private const string GetRelObjectsQuery = "SELECT [OwnerID], [ParentID] FROM [RelObjects]";

        private const int RelObjectsOwnerIdIndex = 0;
        private const int RelObjectsChildIdPropertyIdIndex = 1;

        #endregion

        #region Объекты

        private const string GetDicObjectQuery = "SELECT [ID], [Name], [ParentID], [UserID], [MinNum], [MaxNum], [PrintName], [UseNumber] FROM [DicObject] ORDER BY [ParentID], [UserID]";
        private const string GetDicObjectQueryOld = "SELECT [ID], [Name], [ParentID], [UserID], [MinNum], [MaxNum], [PrintName] FROM [DicObject] ORDER BY [ParentID], [UserID]";

        private const int DicObjectIdIndex = 0;
        private const int DicObjectNameIndex = 1;
        private const int DicObjectTypeIndex = 2;
        private const int DicObjectSubtypeIndex = 3;
        private const int DicObjectMinNumIndex = 4;
        private const int DicObjectMaxNumIndex = 5;
        private const int DicObjectPrintNameIndex = 6;
        private const int DicObjectUseNumberIndex = 7;

        #endregion

        #region Поля

        /// <summary>
        /// Enum definitions keyed by DicEnums ID; their value lists are filled in place while the
        /// Enums rows are read.
        /// </summary>
        private readonly Dictionary<int, IEnumDefinition> _enum;
        private readonly Dictionary<int, IOpcPropertyDefinition> _properties;
        private readonly Dictionary<int, IOpcObjectDefinition> _objects;
        /// <summary>
        /// Second index over the same objects: by type, then by UserID. A later object with the
        /// same pair replaces the earlier one here, while _objects keeps both under their own IDs.
        /// </summary>
        private readonly Dictionary<ObjectType, Dictionary<int, IOpcObjectDefinition>> _objectsByTypes;
        /// <summary>
        /// Optional; every loader calls it through the null-conditional operator, so a null
        /// callback only skips reporting.
        /// </summary>
        private readonly Action<double> _progressReport;

        /// <summary>
        /// Row total from DbUtils, set once before loading; it is the divisor for every progress
        /// report.
        /// </summary>
        private int _totalRows;
        /// <summary>
        /// Counts rows across all loaders, so the reported fraction grows over the whole load
        /// rather than restarting for each table.
        /// </summary>
        private int _processedRows;
        #endregion

        /// <summary>
        /// All reading happens here; with a null connection the dictionaries stay empty. A closed
        /// connection is opened and left open afterwards.
        /// </summary>
        public OpcDictionary(IDbConnection connection, Action<double> progressReport = null)
        {
            _enum = new Dictionary<int, IEnumDefinition>();
            _properties = new Dictionary<int, IOpcPropertyDefinition>();
            _objects = new Dictionary<int, IOpcObjectDefinition>();
            _objectsByTypes = new Dictionary<ObjectType, Dictionary<int, IOpcObjectDefinition>>();
            _progressReport = progressReport;
            Load(connection);
        }

        #region IOpcSpaceDictionary Members

        public IDictionary<int, IEnumDefinition> EnumsDefinition => _enum;


        public IDictionary<int, IOpcObjectDefinition> ObjectsDefinition => _objects;

        public IDictionary<int, IOpcPropertyDefinition> PropertiesDefinition => _properties;

        #endregion

        #region Методы

        /// <summary>
        /// Goes through AddObject so the object lands in both the ID index and the type index; an
        /// existing ID is replaced, not rejected.
        /// </summary>
        public void AddObjectDefinition(IOpcObjectDefinition def)
        {
            AddObject(def);
        }

        public void AddPropertyDefinition(IOpcPropertyDefinition def)
        {
            // Dictionary.Add throws ArgumentException for an ID that is already present, unlike
            // loading, which overwrites.
            _properties.Add(def.ID, def);
        }

        /// <summary>
        /// Links both directions in one call; calling it twice for the same pair lists each object
        /// twice, because both lists accept duplicates.
        /// </summary>
        public void AddRelation(OpcObjectDefinition parent, OpcObjectDefinition child)
        {
            parent.AddChild(child);
            child.AddParent(parent);
        }

        /// <summary>
        /// Both levels must match; a missing type or UserID gives null rather than throwing. UserID
        /// -1 finds the object whose properties the other objects of its type inherit during
        /// loading.
        /// </summary>
        public IOpcObjectDefinition GetObjectByType(ObjectType Type, int UserID)
        {
            if (_objectsByTypes.TryGetValue(Type, out var objectsByUsers) &&
                objectsByUsers.TryGetValue(UserID, out var objDef))
                return objDef;

            return null;
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing.
        /// </summary>
        public IOpcPropertyDefinition GetPropertyByID(int ID)
        {
            if (_properties.TryGetValue(ID, out var result))
            {
                return result;
            }

            return null;
        }

        public void Load() { }

        public void Unload() { }

        #endregion

        #region Чтение словаря

        /// <summary>
        /// Only a Closed connection is opened; a connection in any other state is used as it is.
        /// </summary>
        private void Load(IDbConnection connection)
        {
            if (connection == null)
                return;

            if (connection.State == ConnectionState.Closed)
                connection.Open();

            // Counts the rows of every listed table before reading, including Object and Property,
            // which this class never queries; the separate count of dictionary tables is
            // discarded.
            _totalRows = DbUtils.GetTotalRowCount(connection, out _);

            // The order is required: properties look up their value list in _enum and objects look
            // up their properties in _properties, so a reversed order leaves properties without
            // value lists and throws KeyNotFoundException for objects.
            LoadEnums(connection);
            LoadProperties(connection);
            LoadObjectsAndRelations(connection);

        }

        private void LoadObjectsAndRelations(IDbConnection connection)
        {
            // These queries are lazy: nothing is read until ToDictionary enumerates them below,
            // and that runs each reader to its end.
            var objectProperties = from pair in LoadRelPropertyObject(connection)
                                    group pair by pair.Key
                                    into g
                                    select g;

            var objectChilds  = from pair in LoadRelObjects(connection)
                                group pair by pair.Key
                                into g
                                select g;

            // Groups the pairs into one array per owner and keeps row order, so rows (5,10),
            // (5,11), (7,10) give {5: [10, 11], 7: [10]}. Both relation tables are fully read
            // here, before DicObject is queried.
            Dictionary<int, int[]> relObjectProperties = objectProperties.ToDictionary(g => g.Key, g => g.Select(i => i.Value).ToArray());
            Dictionary<int, int[]> childObjectsRelations = objectChilds.ToDictionary(g => g.Key, g => g.Select(i => i.Value).ToArray());

            // Objects need the grouped property IDs. Linking parents to children needs every
            // object already in _objects, so it comes after this call.
            LoadObjects(connection, relObjectProperties);

            foreach (var relPair in childObjectsRelations)
            {
                // The first RelObjects column, OwnerID, acts as the parent and the ParentID values
                // as its children. An ID missing from _objects throws KeyNotFoundException; the
                // casts hold because loading creates only OpcObjectDefinition instances.
                var parent = (OpcObjectDefinition)_objects[relPair.Key];
                foreach (var child in relPair.Value.Select(id => _objects[id]).Cast<OpcObjectDefinition>())
                {
                    parent.AddChild(child);
                    child.AddParent(parent);
                }
            }
        }

        /// <summary>
        /// Any exception from the query that includes UseNumber, such as one from a DicObject table
        /// without that column, switches to the query without it, reusing the same command.
        /// </summary>
        private void LoadObjects(System.Data.IDbConnection connection, Dictionary<int, int[]> relObjectProperties)
        {
            using (var command = connection.CreateCommand())
            {
                try
                {
                    LoadDicObject(relObjectProperties, command);
                }
                catch (Exception)
                {
                    LoadDicObjectOld(relObjectProperties, command);
                    return;
                }

            }
        }

        private void LoadDicObject(Dictionary<int, int[]> relObjectProperties, IDbCommand command)
        {
            command.CommandText = GetDicObjectQuery;

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ReadDicObjectRow(reader, relObjectProperties);
                    _processedRows++;
                    // The cast avoids integer division: 3 of 10 rows reports 0.3, not 0. A zero
                    // total gives infinity, because double division does not throw.
                    _progressReport?.Invoke((double)_processedRows / _totalRows);
                }
            }
        }

        private void LoadDicObjectOld(Dictionary<int, int[]> relObjectProperties, IDbCommand command)
        {
            command.CommandText = GetDicObjectQueryOld;

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // v1 marks rows from the query without UseNumber, so the row reader skips that
                    // column.
                    ReadDicObjectRow(reader, relObjectProperties, OpcDicObjectFormat.v1);
                    _processedRows++;
                    _progressReport?.Invoke((double)_processedRows / _totalRows);
                }
            }
        }

        /// <summary>
        /// The ParentID column supplies the object type and the UserID column the number within
        /// that type. NULL in either becomes 0, and the same holds for MinNum and MaxNum, while a
        /// NULL Name throws.
        /// </summary>
        private void ReadDicObjectRow(IDataRecord record, Dictionary<int, int[]> relObjectProperties, OpcDicObjectFormat format = OpcDicObjectFormat.v2)
        {
            int id = record.GetInt32(DicObjectIdIndex);
            string name = record.GetString(DicObjectNameIndex);
            var type = (ObjectType)record.SafeGetInt(DicObjectTypeIndex);
            int userId = record.SafeGetInt(DicObjectSubtypeIndex);
            int minNum = record.SafeGetInt(DicObjectMinNumIndex);
            int maxNum = record.SafeGetInt(DicObjectMaxNumIndex);
            string printName = record.SafeGetString(DicObjectPrintNameIndex);

            switch (format)
            {
                case OpcDicObjectFormat.v2:
                    // GetBoolean throws on NULL, so a NULL UseNumber in v2 aborts the new-format
                    // read and triggers the fallback in LoadObjects.
                    bool useNumber = record.GetBoolean(DicObjectUseNumberIndex);
                    break;
                default:
                    break;
            }

            IEnumerable<IOpcPropertyDefinition> properties = null;
            // An object whose UserID is not -1 starts from the properties of the -1 object of the
            // same type, if that object is already loaded. The query sorts by ParentID and then
            // UserID, so -1 comes before any larger UserID of its type.
            if (userId != -1)
            {
                var objectDefinition = GetObjectByType(type, -1);
                if (objectDefinition != null && objectDefinition.Properties.Count > 0)
                {
                    properties = objectDefinition.Properties;
                }
            }

            if (relObjectProperties.ContainsKey(id))
            {
                if (properties == null)
                {
                    properties = new List<IOpcPropertyDefinition>();
                }
                // Union keeps the inherited properties first, appends the object's own and drops
                // repeats. Both sides are the same instances from _properties, so inherited {1, 2}
                // with own [2, 3] gives 1, 2, 3. An unknown property ID throws
                // KeyNotFoundException.
                properties = properties.Union(relObjectProperties[id].Select(propId => _properties[propId])).ToList();
            }

            // A null list, meaning no inherited and no own properties, becomes an empty array in
            // the constructor.
            var def = new OpcObjectDefinition(id, type, userId, name, printName, minNum, maxNum, properties);
            AddObject(def);
        }

        /// <summary>
        /// Uses indexer assignment rather than Add, so a repeated ID, or a repeated type and UserID
        /// pair, replaces the earlier entry. The inner map for a type is created with that type's
        /// first object.
        /// </summary>
        private void AddObject(IOpcObjectDefinition obj)
        {
            _objects[obj.ID] = obj;

            if (!_objectsByTypes.TryGetValue(obj.Type, out var objectsByTypes))
            {
                objectsByTypes = new Dictionary<int, IOpcObjectDefinition>();
                _objectsByTypes[obj.Type] = objectsByTypes;
            }

            objectsByTypes[obj.UserID] = obj;
        }

        /// <summary>
        /// Iterator: the command and reader open only on first enumeration and are disposed when
        /// enumeration ends. Progress is counted before each pair is yielded.
        /// </summary>
        private IEnumerable<KeyValuePair<int, int>> LoadRelObjects(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetRelObjectsQuery;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        _processedRows++;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                        yield return ReadRelObjectsRow(reader);
                    }
                }
            }
        }

        private KeyValuePair<int, int> ReadRelObjectsRow(IDataRecord record)
        {
            int owner = record.GetInt32(RelObjectsOwnerIdIndex);
            // The second column, although read into a variable named parent, becomes the pair's
            // value, and LoadObjectsAndRelations treats that value as a child.
            int parent = record.GetInt32(RelObjectsChildIdPropertyIdIndex);
            var result = new KeyValuePair<int, int>(owner, parent);
            return result;
        }

        private IEnumerable<KeyValuePair<int, int>> LoadRelPropertyObject(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                // Sorted by object and then property, so each object's grouped property IDs come
                // out in ascending order.
                command.CommandText = GetRelPropertyObjectQuery;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        _processedRows++;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                        yield return ReadRelPropertyObjectRow(reader);
                    }
                }
            }
        }

        private KeyValuePair<int, int> ReadRelPropertyObjectRow(IDataRecord record)
        {
            int owner = record.GetInt32(RelPropertyObjectOwnerIdIndex);
            int prop = record.GetInt32(RelPropertyObjectPropertyIdIndex);
            var result = new KeyValuePair<int, int>(owner, prop);
            return result;
        }

        private void LoadProperties(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetDicPropertyQuery;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ReadDicPropertyRow(reader);
                        _processedRows++;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                    }
                }
            }
        }

        /// <summary>
        /// Name, Required, UseMax, UseMin, Editable and Protect use the plain getters and throw on
        /// NULL. Description, DataType, DefaultValue, AccessRight, EnumID and Invisible fall back
        /// to empty text or 0.
        /// </summary>
        private void ReadDicPropertyRow(IDataRecord record)
        {
            int id = record.GetInt32(DicPropertyIdIndex);

            string name = record.GetString(DicPropertyNameIndex).Trim();
            string description = record.SafeGetString(DicPropertyDescriptionIndex).Trim();

            var type = (PropertyValueType)record.SafeGetInt(DicPropertyDataTypeIndex);
            string defaultValueAsText = record.SafeGetString(DicPropertyDefaultValueIndex).Trim();
            // The default text is trimmed and passed with the declared data type to
            // Utils.GetTypedValue; a NULL default arrives as an empty string.
            object defaultValue = Utils.GetTypedValue(defaultValueAsText, type);

            bool required = record.GetBoolean(DicPropertyRequiredIndex);

            var accessRight = (PropertyAccessRight)record.SafeGetInt(DicPropertyAccessRightIndex);

            // A NULL EnumID becomes 0; a property whose value list is not found gets no value
            // list.
            int enumId = record.SafeGetInt(DicPropertyEnumIdIndex);

            bool useMax = record.GetBoolean(DicPropertyUseMaxIndex);
            // MaxValue is read only when UseMax is set, so the column is not touched otherwise; an
            // unused limit is stored as 0.
            double maxValue = useMax ? record.GetDouble(DicPropertyMaxValueIndex) : 0;

            bool useMin = record.GetBoolean(DicPropertyUseMinIndex);
            double minValue = useMin ? record.GetDouble(DicPropertyMinValueIndex) : 0;

            bool editable = record.GetBoolean(DicPropertyEditableIndex);
            bool isProtected = record.GetBoolean(DicPropertyProtectIndex);
            // The Invisible column is cast as a number to PropertyVisibility, so NULL gives the
            // value 0.
            var visibility = (PropertyVisibility)record.SafeGetInt(DicPropertyInvisibleIndex);

            var def =
                new OpcPropertyDefinition(id, name, description, defaultValue, _enum.TryGetValue(enumId, out var enumDef) ? enumDef : null, accessRight, type,
                    editable, required, maxValue, useMax, minValue, useMin, visibility, isProtected);

            // A repeated ID replaces the earlier definition, and objects loaded later reference
            // whichever definition is stored last.
            _properties[id] = def;
        }

        #endregion

        #region Заполнение словарного типа

        /// <summary>
        /// Three steps in order. DicEnums rows create empty definitions, and Enums rows then fill
        /// their value lists. Finally, lists in which one column holds "0" for every value are
        /// rebuilt.
        /// </summary>
        private void LoadEnums(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = GetDicEnumsQuery;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ReadDicEnumsRow(reader);
                        _processedRows++;
                        _progressReport?.Invoke((double)_processedRows / _totalRows);
                    }
                }
            }

            // A fresh command. Any exception from the query with ValueEnum and ValueKP, such as
            // one from a table without those columns, falls back to the query that reads only
            // Value.
            using (var command = connection.CreateCommand())
            {
                try
                {
                    LoadNewEnumTable(command);
                }
                catch (Exception)
                {
                    LoadOldEnumTable(command);
                }
                
            }

            foreach (var pair in _enum)
            {
                // ToArray copies the values first, because the list is cleared below and then
                // refilled from this copy.
                var enums = pair.Value.Values.ToArray();
                // Only lists with two or more values are checked.
                if (enums.Length > 1)
                {
                    var isController0 = enums.All(v => v.ValueController.Equals("0"));
                    var isOpc0 = enums.All(v => v.Value.Equals("0"));
                    // When every ValueController or every Value string is "0", each value is
                    // rebuilt with OPCValue as text in that column. OPC values 1, 2, 3 with
                    // controller values all "0" give controller values "1", "2", "3". If both
                    // columns are all "0", both are replaced.
                    if (isController0 || isOpc0)
                    {
                        pair.Value.Values.Clear();
                        foreach (var oldEnum in enums)
                        {
                            pair.Value.Values.Add(new EnumValue(oldEnum.ID,
                                oldEnum.OPCValue,
                                oldEnum.ValueDescription,
                                isOpc0 ? oldEnum.OPCValue.ToString() : oldEnum.Value,
                                isController0 ? oldEnum.OPCValue.ToString() : oldEnum.ValueController));
                        }
                    }
                }
            }
        }

        private void LoadNewEnumTable(IDbCommand command)
        {
            command.CommandText = GetEnumsQuery;
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ReadEnumRow(reader);
                    _processedRows++;
                    _progressReport?.Invoke((double)_processedRows / _totalRows);
                }
            }
        }

        private void LoadOldEnumTable(IDbCommand command)
        {
            command.CommandText = GetEnumsQueryOld;
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ReadEnumRow(reader, OpcEnumFormat.v1);
                    _processedRows++;
                    _progressReport?.Invoke((double)_processedRows / _totalRows);
                }
            }
        }

        /// <summary>
        /// In v1 both text values are copied from the numeric Value, so Value 3 gives "3" and "3".
        /// In v2 a NULL ValueEnum throws, while a NULL ValueKP becomes empty.
        /// </summary>
        private void ReadEnumRow(IDataRecord record, OpcEnumFormat format = OpcEnumFormat.v2)
        {
            int id = record.GetInt32(EnumsIdIndex);
            int enumId = record.GetInt32(EnumsParentIdIndex);
            string name = record.GetString(EnumsNameIndex).Trim();
            int value = record.GetInt32(EnumsValueIndex);
            string contValue = format == OpcEnumFormat.v1 ? value.ToString() : record.GetString(EnumsValueEnumIndex).Trim();
            string kpValue = format == OpcEnumFormat.v1 ? value.ToString() : record.SafeGetString(EnumsValueKpIndex).Trim();

            // A ParentID missing from DicEnums throws KeyNotFoundException. Rows arrive sorted by
            // ParentID and Value, so each list fills in ascending Value order.
            _enum[enumId].Values.Add(new EnumValue(id, value, name, contValue, kpValue));
        }

        private void ReadDicEnumsRow(IDataRecord record)
        {
            int id = record.GetInt32(DicEnumsIdIndex);
            string name = record.GetString(DicEnumsNameIndex).Trim();

            var definition = new EnumDefinition(id, name, new List<IEnumValue>());
            // A repeated ID replaces the earlier definition with a new, empty one.
            _enum[id] = definition;
        }

        #endregion
    }
}
