/*
 * Loads a relational dictionary of objects, properties, tags, units and relations through one
 * IDbConnection into in-memory maps, then answers lookups and tree queries over them. Load runs a
 * fixed sequence: the OPC dictionary first, then lookup tables, object definitions, tags, property
 * definitions and relations, and finally inherited properties and property tags. The order matters
 * because each step indexes maps filled by earlier steps, and a missing key throws. Relations are
 * read from rows, copied across objects chosen by substitution-rule tags, then unfolded along
 * inheritance chains, and property inheritance walks those relations. Apart from Unload, the
 * public query methods only read the maps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using ObjectType = Valnevia.Data.Space.ObjectType;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary.Opc;

namespace Valnevia.Space.Dictionary;


/// <summary>
/// Class for loading and holding the dictionary from u2k relation database.
/// The dictionary contains Objects Definitions and Properties Definitions
/// </summary>
public class SpaceDictionary : ISpaceDictionary
{
    /// <summary>
    /// Returned by ConnectionString only while no connection was given; LoadInternal never reads
    /// it.
    /// </summary>
    private string _connectionString;
    /// <summary>
    /// Set only by the IDbConnection constructor; Load() runs every query on it, and the
    /// parameterless LoadInternal throws when it is null.
    /// </summary>
    private readonly IDbConnection _connection;
    /// <summary>
    /// Keyed by the CfgRelPropertyObject row ID, not by base property ID; holds static and
    /// non-static definitions, which Properties and PropertiesStatic split by IsStaticDefinition.
    /// </summary>
    protected Dictionary<int, IPropertyDefinition> _propDefMap;
    /// <summary>
    /// Keyed by object ID from CfgDicObject; relation, tag and property rows all look up their
    /// objects here, so it must be filled before those rows are read.
    /// </summary>
    protected Dictionary<int, ObjectDefinition> _objectDefMap;

    /// <summary>
    /// Taken from the OPC dictionary rather than queried; each property row indexes it by its
    /// EnumID column.
    /// </summary>
    protected IDictionary<int, IEnumDefinition> _enumsDefinition;
    /// <summary>
    /// Keyed by the 16-bit unit ID; property rows with a non-null MeasureUnits column index it
    /// directly.
    /// </summary>
    protected Dictionary<int, IMeasureUnit> _units;

    /// <summary>
    /// Категории свойств
    /// </summary>
    private Dictionary<int, PropertyCategory> _propertyCategories;
    /// <summary>
    /// Keyed by subtype ID; LoadObjectDefinition indexes it for every object row, so subtypes load
    /// first.
    /// </summary>
    protected Dictionary<int, IObjectSubtypeDefinition> _objectSubType;
    /// <summary>
    /// Keyed by tag ID; object and property tag rows must reference IDs present here.
    /// </summary>
    protected Dictionary<int, ITag> _tags;
    //map обьектов по тегам
    protected Dictionary<int, Dictionary<int, IObjectDefinition>> _objectsTagsMap;
    private Dictionary<ObjectType, ObjectTypeDefinition> _objectTypes;

    protected readonly Regex ValueRangeRegex = new(ValueRangeRegexPattern);
    private readonly Regex RangeRegex = new(RangeRegexPattern);
    private readonly Regex ProtoSpecsRegex = new(ProtoSpecsRegexPattern);

    /// <summary>
    /// Parses relation numbering "min..max;default;skipMin..skipMax", where each part after max is
    /// optional, for example "1..8;2;3..5"; all numbers are unsigned integers.
    /// </summary>
    private const string RangeRegexPattern = @"(?:(\d+)\.\.(\d+)(?:;(?:(\d+))?(?:;(\d+)\.\.(\d+))?)?)?";
    private const int RangeMinNumIndex = 1;
    private const int RangeMaxNumIndex = 2;
    private const int RangeDefNumIndex = 3;
    private const int RangeMinSkipNumIndex = 4;
    private const int RangeMaxSkipNumIndex = 5;

    /// <summary>
    /// Matches either a bracketed range "[min..max;step;name]" closed by "]" or ")", with step and
    /// name optional, or a bare integer optionally followed by ";"; the constants below are its
    /// group indexes.
    /// </summary>
    private const string ValueRangeRegexPattern = @"(\[(\-?\d+)\.\.(\-?\d+)(?:;(?:(\d+)(?:;([^\]\)]+))?))?([\]\)]))|(\-?\d+)\;?";
    private const int ValueRangeMinIndex = 2;
    private const int ValueRangeMaxIndex = 3;
    private const int ValueRangeStepIndex = 4;
    private const int ValueRangeNameIndex = 5;
    private const int ValueRangeParentsesIndex = 6;
    private const int ValueRangeSingleValueIndex = 7;

    /// <summary>
    /// Each match is one "Name(spec)" pair; the lazy ".*?" stops at the first closing parenthesis,
    /// so "A(x)B(y)" gives two specifications, and a spec cannot contain ")".
    /// </summary>
    private const string ProtoSpecsRegexPattern = @"(\w+)\((.*?)\)";
    private const int ProtoSpecsNameIndex = 1;
    private const int ProtoSpecsIndex = 2;

    /// <summary>
    /// Relation rows whose RelType is this value or greater are skipped in LoadObjectRelation and
    /// never reach any object.
    /// </summary>
    private const int DisabledRelations = 30000;

    /// <summary>
    /// Created and loaded at the start of each LoadInternal; it supplies enums, OPC objects for
    /// object rows and OPC properties for property rows.
    /// </summary>
    private OpcDictionary _opcDictionary;
    public IOpcSpaceDictionary PluginsDictionary => _opcDictionary;
    public string ConnectionString
    {
        // When a connection exists, its own string is returned, and any value set through the
        // setter is ignored.
        get => (_connection == null) ? _connectionString : _connection.ConnectionString;
        set => _connectionString = value;
    }

    private Dictionary<int, List<IObjectRelation>> _templatesCache;
    /// <summary>
    /// One shared empty list is returned for every property whose protocol text is blank, so
    /// callers must not cast it and modify it.
    /// </summary>
    public static readonly IEnumerable<IProtocolSpecification> EmptyProtoSpecs = new List<IProtocolSpecification>();

    /// <summary>
    /// Objects, Properties and Units read the maps directly, so they throw until Load has run;
    /// Properties and Units also throw after Unload.
    /// </summary>
    public IEnumerable<IObjectDefinition> Objects => _objectDefMap.Values;
    /// <summary>
    /// Properties and PropertiesStatic are lazy filters, evaluated again on each enumeration.
    /// </summary>
    public IEnumerable<IPropertyDefinition> Properties => _propDefMap.Values.Where(p => !p.IsStaticDefinition());
    public IEnumerable<IPropertyDefinition> PropertiesStatic => _propDefMap.Values.Where(p => p.IsStaticDefinition());
    public IReadOnlyDictionary<int, ITag> Tags => _tags;
    public IEnumerable<IMeasureUnit> Units => _units.Values;

    /// <summary>
    /// Marked as an error, so any call to this constructor fails to compile; it would leave no
    /// connection, and Load() would then throw NotImplementedException.
    /// </summary>
    [Obsolete("Use IDbConnection constructor", true)]
    public SpaceDictionary(string connectionString)
    {
        ConnectionString = connectionString;
    }

    public SpaceDictionary(IDbConnection connection)
    {
        _connection = connection;
    }

    /// <summary>
    /// Queries through the connection that was passed to the constructor.
    /// </summary>
    public void Load()
    {
        LoadInternal();
    }

    /// <summary>
    /// Loads through the given connection; the stored one is not used.
    /// </summary>
    public void Load(IDbConnection connection)
    {
        Dictionary<int, BasePropertyDefinition> skip = null;
        LoadInternal(connection, skip);
    }

    /// <summary>
    /// Clears only property definitions, enums and units; object, tag and relation maps stay, while
    /// GetPropertyByID, Properties, Units and GetUnitsById throw until the next Load.
    /// </summary>
    public void Unload()
    {
        _propDefMap.Clear();
        _propDefMap = null;

        _enumsDefinition.Clear();
        _enumsDefinition = null;

        _units.Clear();
        _units = null;
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing; RelationBetweenObjects(int, int) relies
    /// on this.
    /// </summary>
    public IObjectDefinition GetObjectByID(int id)
    {
        _objectDefMap.TryGetValue(id, out var objectDefinition);
        return objectDefinition;
    }

    public IPropertyDefinition GetPropertyByID(int id)
    {
        _propDefMap.TryGetValue(id, out var property);
        return property;
    }

    /// <summary>
    /// Scans every property definition linearly and returns a new list, which is empty when no
    /// definition has this base ID.
    /// </summary>
    public IEnumerable<IPropertyDefinition> GetPropertiesByBaseID(int id)
    {
        var properties = new List<IPropertyDefinition>();

        foreach (var item in _propDefMap)
        {
            if (item.Value.BaseID == id)
            {
                properties.Add(item.Value);
            }
        }
        return properties;
    }

    /// <summary>
    /// Lazy, so nothing is checked until enumeration. AnySubtype keeps every object of the type;
    /// any other value requires the object's subtype ID to equal subType.
    /// </summary>
    public IEnumerable<IObjectDefinition> SupportedObjects(ObjectType type, ObjectSubtype subType)
    {
        foreach (var objDef in _objectDefMap.Values)
        {
            if (objDef.Type == type)
            {
                if (subType == ObjectSubtype.AnySubtype)
                {
                    yield return objDef;
                }
                else
                {
                    if (objDef.SubType.ID == subType)
                    {
                        yield return objDef;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only Contains relations count here, unlike the overload that filters by object type.
    /// </summary>
    public IEnumerable<IObjectDefinition> SupportedSubObjects(IObjectDefinition obj)
    {
        return from r in obj.Relations
               where r.Type == Relation.Contains
               select r.Object;
    }

    /// <summary>
    /// Takes relations of every kind, Inherite included, and keeps those whose target has the given
    /// object type.
    /// </summary>
    public IEnumerable<IObjectDefinition> SupportedSubObjects(IObjectDefinition obj, ObjectType subObjectType)
    {
        return from r in obj.Relations
               where r.Object.Type == subObjectType
               select r.Object;
    }

    /// <summary>
    /// Walks depth first: the object's own properties come first, then each matching child's
    /// flattened list in relation order. For example, an object with A and B and one Configuration
    /// child with D gives A, B, D. A child reached by two paths adds its properties twice.
    /// </summary>
    public IEnumerable<IPropertyDefinition> FlatPropertyList(IObjectDefinition obj, ObjectType childrenType = ObjectType.Configuration)
    {
        var list = new List<IPropertyDefinition>(obj.Properties);
        var objects = SupportedSubObjects(obj, childrenType);
        foreach (var item in objects)
        {
            list.AddRange(FlatPropertyList(item, childrenType));
        }
        return list;
    }

    /// <summary>
    /// Same walk, but at each level the children are gathered per type in array order, and the
    /// whole array is passed down, so every listed type is followed at every depth.
    /// </summary>
    public IEnumerable<IPropertyDefinition> FlatPropertyList(IObjectDefinition obj, ObjectType[] childrenTypes)
    {
        var list = new List<IPropertyDefinition>(obj.Properties);
        foreach (var childrenType in childrenTypes)
        {
            var objects = SupportedSubObjects(obj, childrenType);
            foreach (var item in objects)
            {
                list.AddRange(FlatPropertyList(item, childrenTypes));
            }
        }
        return list;
    }

    /// <summary>
    /// An unknown ID on either side gives null, through GetObjectByID and the null check in the
    /// object overload.
    /// </summary>
    public IObjectRelation? RelationBetweenObjects(int firstObjectID, int secondObjectID)
    {
        var firstObject = GetObjectByID(firstObjectID);
        var secondObject = GetObjectByID(secondObjectID);
        return RelationBetweenObjects(firstObject, secondObject);
    }

    /// <summary>
    /// Builds one relation from a CfgRelObjects row, so the column indexes follow that query: 0 ID,
    /// 3 MinNum, 4 MaxNum, 5 RangeNum, 6 RelType, 7 ForOPC, 8 GroupID. A null record gives null, as
    /// the attribute states.
    /// </summary>
    [return: NotNullIfNotNull("record")]
    private IObjectRelation BuildObjectRelationDescriptor(IObjectDefinition firstObject, IObjectDefinition secondObject, IDataRecord record)
    {
        if (record == null) return null;
        // For example, "1..8;2;3..5" gives min 1, max 8, default 2 and skip bounds 3 and 5, while
        // "2..4" gives default 2 (the min) and skip bounds -1.
        var rangeString = record.SafeGetString(5).Trim();
        var maxCount = record.GetInt32(4);
        int minNum = 1;
        int maxNum = 1;
        // A skip bound of -1 means no skipped range.
        var minSkipNum = -1;
        var maxSkipNum = -1;
        int defNum = minNum;
        // With no range text, the range is 1..maxCount with a default of 1, and both skip
        // bounds stay at -1.
        if (string.IsNullOrWhiteSpace(rangeString))
        {
            maxNum = maxCount;
        }
        else
        {
            var rangeMatch = RangeRegex.Match(rangeString);
            if (!rangeMatch.Success)
            {
                throw new FormatException("Неверный формат строки определения диапозона: " + rangeString);
            }
            // The pattern is entirely optional, so text that does not begin with "digits..digits"
            // matches empty, and Convert.ToInt32 then throws FormatException on the empty group.
            minNum = Convert.ToInt32(rangeMatch.Groups[RangeMinNumIndex].Value);
            maxNum = Convert.ToInt32(rangeMatch.Groups[RangeMaxNumIndex].Value);
            // A missing default falls back to the minimum number.
            if (string.IsNullOrEmpty(rangeMatch.Groups[RangeDefNumIndex].Value))
            {
                defNum = minNum;
            }
            else
            {
                defNum = Convert.ToInt32(rangeMatch.Groups[RangeDefNumIndex].Value);
            }
            if (!string.IsNullOrEmpty(rangeMatch.Groups[RangeMinSkipNumIndex].Value))
            {
                minSkipNum = Convert.ToInt32(rangeMatch.Groups[RangeMinSkipNumIndex].Value);
            }
            if (!string.IsNullOrEmpty(rangeMatch.Groups[RangeMaxSkipNumIndex].Value))
            {
                maxSkipNum = Convert.ToInt32(rangeMatch.Groups[RangeMaxSkipNumIndex].Value);
            }
        }
        // The MinNum and MaxNum columns become the two count arguments and the parsed numbers
        // follow them; RelType is read as 16-bit and cast to Relation.
        var relation = new ObjectRelation(
            record.GetInt32(0),
            firstObject,
            secondObject,
            (Relation)record.GetInt16(6),
            record.GetInt32(3),
            maxCount,
            minNum,
            maxNum,
            minSkipNum,
            maxSkipNum,
            defNum,
            record.GetInt16(8),
            record.GetBoolean(7)
            );
        return relation;
    }

    private IEnumerable<IProtocolSpecification> GetProtoSpecs(string protocolSpecifications)
    {
        // Blank or whitespace-only text returns the shared EmptyProtoSpecs.
        if (string.IsNullOrWhiteSpace(protocolSpecifications))
        {
            return EmptyProtoSpecs;
        }
        var protoSpecs = new List<ProtocolSpecification>();
        // Matches skips any text outside Name(...) pairs, so a non-blank string with no pair
        // yields a new empty list.
        var matches = ProtoSpecsRegex.Matches(protocolSpecifications);
        foreach (Match match in matches)
        {
            if (!match.Success)
            {
                throw new FormatException(string.Format("Неверный формат спецификаций протокола в отношении объекта и свойства {0}", protocolSpecifications));
            }
            protoSpecs.Add(new ProtocolSpecification(
                match.Groups[ProtoSpecsNameIndex].Value,
                match.Groups[ProtoSpecsIndex].Value));
        }
        return protoSpecs;
    }

    /// <summary>
    /// Rebuilds the tag map on each call; it must run before LoadObjectsTags, relation loading and
    /// LoadPropertiesTags, which all index it.
    /// </summary>
    private void LoadTags(IDbConnection connection)
    {
        _tags = new Dictionary<int, ITag>();

        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [Name], [Description] FROM [CfgDicTags]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadTag(record);
                }
            }
        }
    }

    private void LoadTag(IDataRecord record)
    {
        // The ID is read as 16-bit and used both as the int key and as the TagID; a repeated ID
        // overwrites the earlier tag.
        var id = record.GetInt16(0);
        var name = record.GetString(1).Trim();
        var description = record.SafeGetString(2).Trim();
        _tags[id] = new Tag((TagID)id, name, description);
    }

    private void LoadObjectsTags(IDbConnection connection)
    {
        // The outer key is the tag ID and the inner key is the object ID; ObjectsWithTag reads
        // this map.
        _objectsTagsMap = new Dictionary<int, Dictionary<int, IObjectDefinition>>();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [IDFunction], [IDObject] FROM [CfgRelTagsObject]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadObjectTag(record);
                }
            }
        }
    }

    private void LoadObjectTag(IDataRecord record)
    {
        var id = record.GetInt16(0);
        var objId = record.GetInt32(1);
        // An object ID missing from _objectDefMap gives null here, and AddTag then fails; an
        // unknown tag ID throws KeyNotFoundException. Each row both fills the map and adds the tag
        // to the object.
        var objDefinition = (ObjectDefinition)GetObjectByID(objId);
        var tag = _tags[id];
        // The inner map is created for a tag's first object; a duplicate row overwrites the same
        // entry.
        if (!_objectsTagsMap.TryGetValue(id, out var objectMap))
        {
            objectMap = new Dictionary<int, IObjectDefinition>();
            _objectsTagsMap[id] = objectMap;
        }
        objectMap[objId] = objDefinition;
        objDefinition.AddTag(tag);
    }

    /// <summary>
    /// Must run after both tags and property definitions are loaded; the cast requires the stored
    /// definition to be a PropertyDefinition, which is what LoadPropertyDefinition stores.
    /// </summary>
    private void LoadPropertiesTags(IDbConnection connection)
    {
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [FunctionID], [PropertyID] FROM [CfgRelTagsProperty]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    // Column 1 is the property and column 0 the tag, the reverse of their order in
                    // the SELECT list; both IDs must already be in their maps.
                    var propartyId = record.GetInt32(1);
                    var tagId = record.GetInt16(0);
                    var property = _propDefMap[propartyId];

                    ((PropertyDefinition)property).AddTag(_tags[tagId]);
                }
            }
        }
    }

    /// <summary>
    /// Categories give each base property its value type, so this must run before
    /// LoadPropertiesDefinition.
    /// </summary>
    private void LoadPropertyCategories(IDbConnection connection)
    {
        _propertyCategories = new Dictionary<int, PropertyCategory>();

        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [Name], [ValueType] FROM [CfgDicPropCategory]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadPropertyCategory(record);
                }
            }
        }
    }

    private void LoadPropertyCategory(IDataRecord record)
    {
        var id = record.GetInt16(0);
        var name = record.GetString(1).Trim();
        var valueType = (PropertyValueType)record.GetInt16(2);

        // The category ID doubles as the PropertyValueCategory; the stored value type is what base
        // properties copy.
        _propertyCategories[id] = new PropertyCategory((PropertyValueCategory)id, name, valueType);
    }

    /// <summary>
    /// Loads through the constructor's connection; without one it throws NotImplementedException.
    /// </summary>
    protected Dictionary<int, BasePropertyDefinition> LoadInternal()
    {
        Dictionary<int, BasePropertyDefinition> baseProperties = null;
        if (_connection != null)
        {
            LoadInternal(_connection, baseProperties);
        }
        else
        {
            throw new NotImplementedException("Use IDbConnection constructor");
        }
        return baseProperties;
    }

    /// <summary>
    /// Each step reads maps filled by earlier ones, so reordering them fails with
    /// KeyNotFoundException or NullReferenceException: objects need subtypes and OPC objects,
    /// object tags need objects, relations need tags for substitution rules, and inherited
    /// properties need relations.
    /// </summary>
    protected void LoadInternal(IDbConnection connection, Dictionary<int, BasePropertyDefinition> baseProperties)
    {
        // A new OPC dictionary is made on every load; it comes first because enum, object and
        // property rows look things up in it.
        _opcDictionary = new OpcDictionary(connection, null);
        _opcDictionary.Load();

        // Enums come straight from the OPC dictionary, so this must follow its Load.
        LoadEnums();
        LoadMeasureUnits(connection); //We must load units before properties
        // Must come before property definitions, which resolve each base property's value type
        // through the categories.
        LoadPropertyCategories(connection);
        LoadObjectTypes(connection);
        // Needs subtypes (loaded inside it) and the OPC dictionary; it fills _objectDefMap, which
        // every later step uses.
        LoadObjectsDefinition(connection);
        LoadTags(connection);
        // Needs both objects and tags; the substitution-rule checks made while loading relations
        // read these tags.
        LoadObjectsTags(connection);
        // Each property row is added to its owner object here; inherited properties follow in
        // LoadObjectsProperties.
        baseProperties = LoadPropertiesDefinition(connection);
        LoadObjectsRelations(connection); // load relation BEFORE propery access to THIS objects
        // Walks Inherite and InheriteProperties relations, unfolded ones included; own properties
        // added earlier win over inherited ones of the same type.
        LoadObjectsProperties();
        // Runs last because it needs both _propDefMap and _tags.
        LoadPropertiesTags(connection);
    }

    /// <summary>
    /// Rebuilt on each load and keyed by ObjectType.
    /// </summary>
    private void LoadObjectTypes(IDbConnection connection)
    {
        _objectTypes = new Dictionary<ObjectType, ObjectTypeDefinition>();
        using var cmd = connection.CreateCommand();
        cmd.CommandText = "SELECT [ID], [Name] FROM [CfgDicType]";
        using var record = cmd.ExecuteReader();
        while (record.Read())
        {
            LoadObjectType(record);
        }
    }

    private void LoadObjectType(IDataRecord record)
    {
        var id = (ObjectType)record.GetInt16(0);
        var name = record.GetString(1).Trim();
        _objectTypes[id] = new ObjectTypeDefinition(id, name, string.Empty);
    }

    /// <summary>
    /// Rebuilds the object map; each object starts with an empty property list.
    /// </summary>
    private void LoadObjectsDefinition(IDbConnection connection)
    {
        //load subtypes first for further referencing
        LoadObjectSubTypes(connection);
        _objectDefMap = new Dictionary<int, ObjectDefinition>();
        _templatesCache = new Dictionary<int, List<IObjectRelation>>();
        using var cmd = connection.CreateCommand();
        cmd.CommandText = "SELECT [ID], [Name], [ParentID], [SubType], [PrintName], [ImageFile], [Description], [DicObject], [ParentDicObject], [ObjectNumberOPC], [SortGroup] FROM [CfgDicObject]";
        using var record = cmd.ExecuteReader();
        while (record.Read())
        {
            LoadObjectDefinition(record);
        }
    }

    private void LoadObjectDefinition(IDataRecord record)
    {
        var id = record.GetInt32(0);
        var name = record.GetString(1).Trim();
        // Column 2, named ParentID in the query, is what becomes the object type.
        var type = (ObjectType)record.GetInt16(2);
        // An unknown subtype ID throws KeyNotFoundException.
        var subType = _objectSubType[record.GetInt16(3)];
        // Column 7 becomes the device type object and column 8 the device object; the value 0,
        // which is also the fallback given to SafeGetInt, means none, and any other ID must exist
        // in the OPC objects.
        var deviceTypeObjectId = record.SafeGetInt(7, 0);
        var deviceTypeObject = deviceTypeObjectId == 0 ? null : _opcDictionary.ObjectsDefinition[deviceTypeObjectId];
        var deviceObjectId = record.SafeGetInt(8, 0);
        var deviceObject = deviceObjectId == 0 ? null : _opcDictionary.ObjectsDefinition[deviceObjectId];
        var title = record.SafeGetString(4).Trim();
        var imageFile = record.SafeGetString(5).Trim();
        var description = record.SafeGetString(6).Trim();
        // A null column stays null rather than 0, so an object without an OPC number differs from
        // one numbered 0.
        int? objectNumberOPC;
        if (record.IsDBNull(9))
        {
            objectNumberOPC = null;
        }
        else
        {
            objectNumberOPC = record.GetInt32(9);
        }
        // A null sort group becomes int.MaxValue, the largest value, whereas a null property sort
        // group becomes 0.
        int sortGroup = record.IsDBNull(10) ? int.MaxValue : record.GetInt32(10);
        var objDef = new ObjectDefinition(id, name, type, subType, new List<IPropertyDefinition>(),
            title, deviceObject, deviceTypeObject, objectNumberOPC, sortGroup, description);
        _objectDefMap[id] = objDef;
    }

    /// <summary>
    /// Runs after relations are unfolded; the PropertiesLoaded flag skips objects that a child's
    /// recursion has already filled.
    /// </summary>
    private void LoadObjectsProperties()
    {
        foreach (var item in _objectDefMap.Values)
        {
            LoadObjectProperties(item);
        }
    }

    /// <summary>
    /// A rule object expands into its matching template objects; any other object stands for itself
    /// alone.
    /// </summary>
    private IEnumerable<IObjectDefinition> SubstitutedObjects(IObjectDefinition substitutionRule)
    {
        //template rule checking
        if (substitutionRule.CheckTag(TagID.SubstitutionRule))
        {
            // The rule's other tags form the template filter; a rule that carries only the
            // SubstitutionRule tag leaves this list empty, and ObjectsWithTags then throws on
            // First.
            var templateTags = substitutionRule.Tags.Where(t => t.ID != TagID.SubstitutionRule).Select(tag => tag.ID).ToList();
            var templObjects = this.ObjectsWithTags(templateTags);
            // Lazy. A candidate must have every template tag and the rule's type, must match the
            // rule's subtype unless that is AnySubtype, and must not be a rule itself. For
            // example, a rule tagged SubstitutionRule and T with AnySubtype matches every non-rule
            // object of its type that is tagged T.
            return templObjects.Where(o =>
            {
                if (substitutionRule.Type == o.Type)
                {
                    if (substitutionRule.SubType.ID == ObjectSubtype.AnySubtype || substitutionRule.SubType.ID == o.SubType.ID)
                    {
                        return !o.CheckTag(TagID.SubstitutionRule);
                    }
                }
                return false;
            });
        }
        else
        {
            return new List<IObjectDefinition> { substitutionRule };
        }
    }

    /// <summary>
    /// Reads every relation row first, then unfolds inheritance for all objects once all direct
    /// relations exist.
    /// </summary>
    private void LoadObjectsRelations(IDbConnection connection)
    {
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [OwnerID], [ParentID], [MinNum], [MaxNum], [RangeNum], [RelType], [ForOPC], [GroupID] FROM [CfgRelObjects]";

            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadObjectRelation(record);
                }
            }
        }

        // Unfolding waits until every row has been added, since it reads the relations of
        // inherited objects.
        foreach (var item in _objectDefMap.Values)
        {
            UnfoldObjectRelations(item);
        }
    }

    /// <summary>
    /// Copies onto o each non-Inherite relation found along each inheritance chain, one per target.
    /// For example, if o inherits B and B inherits C, B's relations and then C's are copied unless
    /// o already relates to that target.
    /// </summary>
    private static void UnfoldObjectRelations(ObjectDefinition o)
    {
        // Only OriginalRelations, the rows read for o itself, start chains.
        var extensions = o.OriginalRelations.Where(r => r.Type == Relation.Inherite).ToArray();
        if (extensions.Length == 0) return;

        // Seeded with the targets of o's own relations, the inherited objects included, so direct
        // relations take precedence over copies and no target is copied twice.
        var extObjId = new HashSet<int>(new List<IObjectRelation>(o.OriginalRelations).Select(r => r.Object.ID));
        foreach (var e in extensions)
        {
            var relation = e;
            while (relation != null)
            {
                // Reads Relations, which can include relations added by substitution from other
                // rows.
                foreach (var r in relation.Object.Relations.Where(r => r.Type != Relation.Inherite))
                {
                    if (!extObjId.Contains(r.Object.ID))
                    {
                        // The copy keeps the source row's ID and numbering but has o as its first
                        // object.
                        var originRelation = new ObjectRelation(
                            r.ID, o, r.Object, r.Type, r.RequiredCount, r.LimitCount,
                            r.MinNumber, r.MaxNumber, r.MinSkipNumber, r.MaxSkipNumber,
                            r.DefaultNumber, r.GroupID, r.ForOPC);

                        o.AddRelation(originRelation);
                        extObjId.Add(r.Object.ID);
                    }
                }
                // Moves to the next level through the first Inherite relation only; the loop ends
                // at an object that has none.
                relation = relation.Object.Relations.FirstOrDefault(r => r.Type == Relation.Inherite);
            }
        }
    }

    /// <summary>
    /// Turns each row into one relation unless it is disabled; object IDs missing from
    /// _objectDefMap throw KeyNotFoundException.
    /// </summary>
    private void LoadObjectRelation(IDataRecord record)
    {
        var id = record.GetInt32(0);
        var firstObjId = record.GetInt32(1);
        var secondObjId = record.GetInt32(2);
        var relType = record.GetInt16(6);
        if (relType >= DisabledRelations) return;

        var firstObj = _objectDefMap[firstObjId];
        var secondObj = _objectDefMap[secondObjId];

        // A record from the reader is never null, so a relation is always built here; a malformed
        // range string throws from this call.
        var relation = BuildObjectRelationDescriptor(firstObj, secondObj, record);

        // OriginalRelations always receives the row as read, even when substitution below replaces
        // it in Relations.
        firstObj.AddOriginalRelations(relation);
        // If either end is a rule, a copy is added for each pair in the cross product of both
        // expansions, and the relation as read is not added to Relations. For example, if the
        // first object is plain and the second is a rule that matches three templates, the first
        // object gets three relations that share the row ID.
        if (firstObj.CheckTag(TagID.SubstitutionRule) || secondObj.CheckTag(TagID.SubstitutionRule))
        {
            //Автоподстановка типов объектов
            var autosubstObjFirst = SubstitutedObjects(firstObj);
            var autosubstObjSecond = SubstitutedObjects(secondObj);
            // The conditional cast skips any expanded object that is not an ObjectDefinition.
            foreach (var localAutosubstObjFirst in autosubstObjFirst)
            {
                foreach (var localAutosubstObjSecond in autosubstObjSecond)
                {
                    var rel = new ObjectRelation(
                        relation.ID,
                        localAutosubstObjFirst,
                        localAutosubstObjSecond,
                        relation.Type,
                        relation.RequiredCount,
                        relation.LimitCount,
                        relation.MinNumber,
                        relation.MaxNumber,
                        relation.MinSkipNumber,
                        relation.MaxSkipNumber,
                        relation.DefaultNumber,
                        relation.GroupID,
                        relation.ForOPC);
                    (localAutosubstObjFirst as ObjectDefinition)?.AddRelation(rel);
                }
            }
        }
        else
        {
            // With no rule at either end, the relation as read is also the active one.
            firstObj.AddRelation(relation);
        }
    }

    /// <summary>
    /// Recursively pulls properties from Inherite and InheriteProperties targets, loading each
    /// target first; a property is added only when the object lacks one of the same Type, so own
    /// and earlier-inherited properties win.
    /// </summary>
    private static void LoadObjectProperties(ObjectDefinition objDef)
    {
        if (objDef.PropertiesLoaded) return;
        foreach (var rel in objDef.Relations.Where(o => o.Type == Relation.InheriteProperties || o.Type == Relation.Inherite))
        {
            var relObj = rel.Object as ObjectDefinition;
            LoadObjectProperties(relObj);
            foreach (var property in relObj.Properties)
            {
                // Non-static and static lists are deduplicated separately, each by property Type.
                if (!objDef.Properties.Any(p => p.Type == property.Type))
                {
                    objDef.AddProperty(property, false);
                }
            }

            foreach (var property in relObj.PropertiesStatic)
            {
                if (!objDef.PropertiesStatic.Any(p => p.Type == property.Type))
                {
                    objDef.AddProperty(property, false);
                }
            }
        }

        // Sorted once per object, after all inheritance is merged.
        objDef.SortProperties();
        // Set after merging, so later calls from LoadObjectsProperties or other recursions return
        // at once.
        objDef.PropertiesLoaded = true;
    }

    /// <summary>
    /// Must precede the object rows, which index _objectSubType.
    /// </summary>
    private void LoadObjectSubTypes(IDbConnection connection)
    {
        _objectSubType = new Dictionary<int, IObjectSubtypeDefinition>();

        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [Name], [MaskOutput], [DigitsCountOPC] FROM [CfgDicObjectSubType]";

            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadObjectSubtype(record);
                }
            }
        }
    }

    private void LoadObjectSubtype(IDataRecord record)
    {
        var id = (ObjectSubtype)record.GetInt16(0);
        var name = record.GetString(1).Trim();
        var outputMask = record.SafeGetString(2).Trim();
        // Read with GetInt16, so the DigitsCountOPC column must be non-null.
        var digitsCountOPC = record.GetInt16(3);
        _objectSubType[(int)id] = new ObjectSubtypeDefinition(id, name, outputMask, digitsCountOPC);
    }

    /// <summary>
    /// The unit map is rebuilt on each load.
    /// </summary>
    private void LoadMeasureUnits(IDbConnection connection)
    {
        _units = new Dictionary<int, IMeasureUnit>();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [Name], [FullName] FROM [CfgMeasureUnits]";

            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadMeasureUnit(record);
                }
            }
        }
    }

    private void LoadMeasureUnit(IDataRecord record)
    {
        var id = record.GetInt16(0);
        var name = record.SafeGetString(1).Trim();
        var fullName = record.SafeGetString(2).Trim();
        _units[id] = new MeasureUnit(id, name, fullName);
    }

    private void LoadEnums()
    {
        // No query is run here; the enums come from the OPC dictionary loaded just before.
        _enumsDefinition = _opcDictionary.EnumsDefinition;
    }

    /// <summary>
    /// Base definitions, with their type names, are read first because each property row needs its
    /// base; the base map is also returned.
    /// </summary>
    private Dictionary<int, BasePropertyDefinition> LoadPropertiesDefinition(IDbConnection connection)
    {
        var baseProps = LoadBasePropertiesDefinitions(connection);
        _propDefMap = new Dictionary<int, IPropertyDefinition>();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [IDObject], [IDProperty], [DefaultValue], [RangeValue], [Description], [EnumID], [AccessRight], [MeasureUnits], [ConstraintValue], [SortGroup], [DicProperty], [ProtocolSpecific] FROM [CfgRelPropertyObject]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadPropertyDefinition(record, baseProps);
                }
            }
        }
        return baseProps;
    }

    /// <summary>
    /// Turns one CfgRelPropertyObject row into a PropertyDefinition, registers it by row ID and
    /// attaches it to its owner object. Any failure is rethrown as an Exception whose message names
    /// the row and base property IDs and keeps the cause as the inner exception.
    /// </summary>
    private void LoadPropertyDefinition(IDataRecord record, Dictionary<int, BasePropertyDefinition> baseDefinitions)
    {
        var id = record.GetInt32(0);
        var ownerId = record.GetInt32(1);
        var basePropertyId = record.GetInt32(2);
        var emptyByteArray = Array.Empty<byte>();
        try
        {
            // If baseProperty Null - > Exception
            var baseProperty = baseDefinitions[basePropertyId];
            object value = null;
            // Array defaults go through DecodeValue and all other types through GetTypedValue,
            // both typed by the base property's value type.
            if (!record.IsDBNull(3))
            {
                var s = record.SafeGetString(3).Trim();
                if (baseProperty.ValueType == PropertyValueType.Array)
                {
                    value = s.DecodeValue(baseProperty.ValueType);
                }
                else
                {
                    value = s.GetTypedValue(baseProperty.ValueType);
                }
            }
            else
            {
                // Without a default, only strings (empty string) and arrays (empty byte array) are
                // allowed; any other value type throws FormatException.
                switch (baseProperty.ValueType)
                {
                    case PropertyValueType.String:
                        value = string.Empty;
                        break;
                    case PropertyValueType.Array:
                        value = emptyByteArray;
                        break;
                    default:
                        throw new FormatException($"Для свойства {baseProperty.Name} c id = {id} с типом {baseProperty.ValueType} не указано значение по умолчанию");
                }
            }
            var objDef = _objectDefMap[ownerId];
            // A null DicProperty becomes -1 before the OPC property lookup.
            var oopcId = record.IsDBNull(11) ? -1 : record.GetInt32(11);

            // Name, type, value type and category come from the base property. Columns: 5
            // description, 6 enum (non-null and present in _enumsDefinition), 7 access right with
            // fallback 0, 8 unit or null, 9 constraint text, 12 protocol specs, 10 sort group,
            // which becomes 0 when null.
            var propDef = new PropertyDefinition(
                id, basePropertyId, baseProperty.Name, record.SafeGetString(5).Trim(),
                baseProperty.Type, baseProperty.ValueType.GetValueType(), baseProperty.ValueType, value,
                baseProperty.ValueCategory,
                (record.IsDBNull(8)) ? null : _units[record.GetInt16(8)],
                _enumsDefinition[record.GetInt32(6)],
                record.SafeGetString(9).Trim(),
                (AccessRight)record.SafeGetInt(7, 0),
                _opcDictionary.GetPropertyByID(oopcId),
                this.GetProtoSpecs(record.SafeGetString(12)),
                record.IsDBNull(10) ? 0 : record.GetInt32(10)
                );
            // Range text is optional; when present, it is parsed after construction and adds
            // ranges to the new definition.
            if (!record.IsDBNull(4))
            {
                FillPropertyValueRanges(propDef, record.GetString(4).Trim());
            }
            // A repeated row ID overwrites the map entry, but AddProperty is still called again on
            // the owner.
            _propDefMap[propDef.ID] = propDef;
            objDef.AddProperty(propDef, false);
        }
        catch (Exception ex)
        {
            var message = $"Ошибка при загрузке определения свойства {id} / {basePropertyId}: {ex.Message}";
            throw new Exception(message, ex);
        }
    }

    /// <summary>
    /// Each regex match adds one ValueRange, in text order; for example, "[0..10;2;Low]5;" adds Low
    /// 0..10 with step 2 and an unnamed 5..5 range.
    /// </summary>
    protected void FillPropertyValueRanges(PropertyDefinition property, string valueRangeString)
    {
        foreach (Match match in ValueRangeRegex.Matches(valueRangeString))
        {
            if (!match.Success)
            {
                continue;
            }

            // An empty single-value group means the bracket alternative matched.
            if (string.IsNullOrWhiteSpace(match.Groups[ValueRangeSingleValueIndex].Value))
            {
                // значения диапазона
                var maxRange = Convert.ToDouble(match.Groups[ValueRangeMaxIndex].Value);
                var minRange = Convert.ToDouble(match.Groups[ValueRangeMinIndex].Value);
                // The step defaults to 1; the pattern only admits a non-negative integer here.
                var step = string.IsNullOrWhiteSpace(match.Groups[ValueRangeStepIndex].Value)
                    ? 1.0
                    : Convert.ToDouble(match.Groups[ValueRangeStepIndex].Value);
                // A closing "]" keeps max reachable; a closing ")" excludes it.
                var inclusive = match.Groups[ValueRangeParentsesIndex].Value == "]";

                // Max is moved down to the last value reachable from min in whole steps, so the
                // stored range ends on a step.
                maxRange = AddjustMax(minRange, maxRange, step, inclusive);

                property.AddRange(new ValueRange(match.Groups[ValueRangeNameIndex].Value, minRange,
                    maxRange, step));
            }
            else
            {
                // единичное значение
                var rangeValue = Convert.ToDouble(match.Groups[ValueRangeSingleValueIndex].Value);
                // A bare number becomes a one-value range with step 1 and no name.
                property.AddRange(new ValueRange(string.Empty, rangeValue, rangeValue, 1));
            }
        }
    }

    /// <summary>
    /// Returns min plus the largest whole number of steps that fits, minus one step when the bound
    /// is exclusive and falls exactly on a step. Examples: [0..10;2] gives 10, [0..10;2) gives 8,
    /// and [0..9;2] and [0..9;2) both give 8.
    /// </summary>
    private double AddjustMax(double min, double max, double step, bool inclusive)
    {
        // Max must be greater than min, so equal bounds such as [10..10] are rejected.
        if (max <= min)
        {
            //Здесь мы бы привели к одному значению. Не думаю что это корректная последовательность и прошивка будет замораживаться
            // При обрабоотке свойства с таким диапазоном в синтаксисе [10..10..0]
            throw new FormatException($"Верхняя граница диапазона не больше нижней границы: {max} <= {min}");
        }
        if (step == 0)
        {
            throw new FormatException($"Шаг в диапазоне не может быть равен 0");
        }
        // The span must hold at least one step; for example, [0..1;2] throws.
        if (max - min < step)
        {
            throw new FormatException($"Шаг больше чем диапазон: [{min}..{max};{step}]");
        }
        // Truncate drops a partial last step: (9 - 0) / 2 = 4.5 becomes 4, so realMax is 8.
        var realMax = min + (Math.Truncate((max - min) / step) * step);
        if (!inclusive && realMax == max)
        {
            realMax -= step;
        }
        return realMax;
    }

    /// <summary>
    /// Reads the property type names first, then every base definition, each of which needs its
    /// category and type name.
    /// </summary>
    private Dictionary<int, BasePropertyDefinition> LoadBasePropertiesDefinitions(IDbConnection connection)
    {
        var propertyTypes = LoadPropertyTypeDictionary(connection);
        var definitions = new Dictionary<int, BasePropertyDefinition>();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [TypePropertyID], [Type] FROM [CfgDicProperty]";
            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    LoadBasePropertyDefinition(record, propertyTypes, definitions);
                }
            }
        }
        return definitions;
    }

    private void LoadBasePropertyDefinition(IDataRecord record, Dictionary<int, string> propertyTypes,
        Dictionary<int, BasePropertyDefinition> definitions)
    {
        var id = record.GetInt32(0);
        var typeId = record.GetInt32(1);
        var valueTypeId = record.GetInt16(2);
        // An ID missing from the category or type-name maps throws KeyNotFoundException.
        var valueType = _propertyCategories[valueTypeId];
        var basDef = new BasePropertyDefinition()
        {
            ID = id,
            Type = (PropertyType)typeId,
            Name = propertyTypes[typeId],
            ValueCategory = valueType.ID,
            ValueType = valueType.ValueType
        };
        definitions[id] = basDef;
    }

    /// <summary>
    /// Maps each property type ID to its trimmed name, which becomes the base definition's Name.
    /// </summary>
    private Dictionary<int, string> LoadPropertyTypeDictionary(IDbConnection connection)
    {
        var propertyTypeDictionary = new Dictionary<int, string>();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "SELECT [ID], [Name] FROM [CfgDicTypeProperty]";

            using (var record = cmd.ExecuteReader())
            {
                while (record.Read())
                {
                    var id = record.GetInt32(0);
                    var name = record.GetString(1).Trim();
                    propertyTypeDictionary[id] = name;
                }
            }
        }
        return propertyTypeDictionary;
    }

    /// <summary>
    /// Lazy; yields the first object of each incoming Contains relation, so an object held by
    /// several containers yields each of them.
    /// </summary>
    public IEnumerable<IObjectDefinition> Parents(IObjectDefinition Object)
    {
        var incomingRelations = from r in Object.IncomingRelations
                                where r.Type == Relation.Contains
                                select r;
        foreach (var r in incomingRelations)
        {
            yield return r.FirstObject;
        }
    }

    /// <summary>
    /// Returns null when either argument is null; otherwise returns the first relation of any type
    /// whose target has the second object's ID, or null when there is none.
    /// </summary>
    public IObjectRelation RelationBetweenObjects(IObjectDefinition firstObject, IObjectDefinition secondObject)
    {
        if (firstObject == null || secondObject == null)
        {
            return null;
        }
        else
        {
            var relation = firstObject.Relations.FirstOrDefault(r => r.Object.ID == secondObject.ID);
            return relation;
        }
    }

    /// <summary>
    /// Lazy. Tags must not be empty, since First throws on an empty sequence; candidates come from
    /// the first tag's map, and each must then carry every listed tag.
    /// </summary>
    public IEnumerable<IObjectDefinition> ObjectsWithTags(IEnumerable<TagID> tags)
    {
        var tag = tags.First();
        var localObjList = ObjectsWithTag(tag);

        foreach (var o in localObjList)
        {
            bool hasTags = true;
            foreach (TagID t in tags)
            {
                if (!o.CheckTag(t))
                {
                    hasTags = false;
                    break;
                }
            }
            if (hasTags)
            {
                yield return o;
            }
        }

    }

    /// <summary>
    /// A tag with no objects yields nothing rather than throwing.
    /// </summary>
    public IEnumerable<IObjectDefinition> ObjectsWithTag(TagID tag)
    {
        if (_objectsTagsMap.TryGetValue((int)tag, out var map))
        {
            foreach (var o in map.Values)
            {
                yield return o;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown ID, unlike property loading, which indexes _units directly.
    /// </summary>
    public IMeasureUnit GetUnitsById(int unitsId)
    {
        if (_units.TryGetValue(unitsId, out var unit))
        {
            return unit;
        }

        return null;
    }
}
