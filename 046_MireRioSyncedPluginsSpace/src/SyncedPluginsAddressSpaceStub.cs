/*
 * Builds and keeps an in-memory tree of plugin OPC objects and properties that mirror objects of
 * an `ISpace`, indexed both by generated OPC IDs and by space object and property IDs. `Load` must
 * run first: it creates the four lookup maps and the root. `AddObject` then finds the object's OPC
 * parent, through an OPC-flagged incoming link or the tree parent, and takes the relation template
 * from the dictionary. Next it creates or reuses any intermediate template objects along the OPC
 * definition path, and finally creates or reuses the synced object and links it to the space
 * object and its properties. `DeleteLinkWith*` and `Unload` only drop the back-references to space
 * items; the OPC objects stay in `FObjects`, and every ID comes from one static counter shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.Opc;
using Valnevia.Space.Dictionary;
using Valnevia.Utils.Extensions;
using ObjectType = Valnevia.Data.Space.Opc.ObjectType;
using SpaceObjectType = Valnevia.Data.Space.ObjectType;

namespace MireRio.SyncedPluginsSpace;

public sealed class SyncedPluginsAddressSpaceStub : IReadOnlyAddressSpace
{
    /// <summary>
    /// Marks an object that has no number: `ObjectNameTemplate` then leaves the number placeholder
    /// unfilled, and `GenerateNameAndNumber` asks for a free number instead of checking a given
    /// one.
    /// </summary>
    private const int NO_OBJECT_NUMBER = -1;

    //Идентификаторы атрибутов
    private const int ActivityOpcTag = 65; // Активность
    /// <summary>
    /// When a synced object loses its space link, `DeleteLinkWithSpaceObject` resets the property
    /// with this definition ID to 0.
    /// </summary>
    private const int ChannelSchedulingModeOpcTag = 462; // Режим планирования
    private const int DescriptionOpcTag = 2641; // Описание объекта

    /// <summary>
    /// Keyed by generated OPC ID; entries are only added, never removed, and the root is not stored
    /// here, so `ObjectByID` returns null for the root's ID.
    /// </summary>
    private Dictionary<int, IOpcObject> FObjects;
    /// <summary>
    /// Space object ID to synced object; an entry exists only while the link is set, and
    /// `AddObject`, `FindOpcParent` and `CanCreateInOpc` use it to tell whether a space object is
    /// already mirrored.
    /// </summary>
    private Dictionary<int, IOpcObject> FObjectsBySpaceObjectIds;
    /// <summary>
    /// Keyed by generated OPC property ID; like `FObjects`, entries are only ever added.
    /// </summary>
    private Dictionary<int, IOpcProperty> FProperties;
    /// <summary>
    /// Space property ID to synced property; `PrepareAndAddProperties` skips space properties
    /// already present here, so a property is linked only once.
    /// </summary>
    private Dictionary<int, IOpcProperty> FPropertiesSpacePropertyIds;

    private OpcObject FRoot;

    //----------------

    private readonly ILogger _logger;

    private readonly ISpaceDictionary _dic;

    private readonly ISpace _space;

    /// <summary>
    /// Static, so IDs are unique across all instances; because the value is incremented before use,
    /// the first ID handed out is 2.
    /// </summary>
    private static int FNextID = 1;

    /// <summary>
    /// The lookup maps stay null until `Load`, so `Load` must run before any other member is used.
    /// </summary>
    public SyncedPluginsAddressSpaceStub(
        ISpace space,
        ILogger logger)
    {
        _space = space;
        _logger = logger;
        _dic = space.Dictionary;
    }

    [Obsolete(
        "Данное свойство не должно использоваться. Для открытия нового пространства с нуля следует вызвать .Unload(). Для подключения к другой СУБД используйте реализацию пространства с метаданными.")]
    public string ConnectionString { get; set; }

    public IOpcObject Root => FRoot;

    public IOpcSpaceDictionary Dictionary { get; private set; }

    public IEnumerable<IOpcProperty> Properties => FProperties.Values;

    public IEnumerable<IOpcObject> Objects => FObjects.Values;

    /// <summary>
    /// Replaces every map with a new empty one, so calling it again discards all previously built
    /// objects; the root gets number 1, no owner and the dictionary template for type -1 with
    /// subtype 0.
    /// </summary>
    public void Load(IOpcSpaceDictionary Dictionary)
    {
        this.Dictionary = Dictionary;
        FObjects = new Dictionary<int, IOpcObject>();
        FObjectsBySpaceObjectIds = new Dictionary<int, IOpcObject>();
        FProperties = new Dictionary<int, IOpcProperty>();
        FPropertiesSpacePropertyIds = new Dictionary<int, IOpcProperty>();
        // Type -1 with subtype 0 is the same pair `AddTemplateObject` uses to mean that the parent
        // is the root.
        var rootTemplate = this.Dictionary.GetObjectByType((ObjectType)(-1), 0);
        FRoot = new OpcObject(GenerateID(), 1, "Адресное пространство", "", null,
            new List<IOpcProperty>(), rootTemplate, null);
    }

    /// <summary>
    /// Only clears back-references; the maps keep their entries, so `GetObjectBySpaceId` still
    /// returns objects afterwards. The casts hold because entries are inserted only by
    /// `AddSpaceObjectToSyncedObject` and `AddSpacePropertyToSyncedProperty`, which take the synced
    /// types.
    /// </summary>
    public void Unload()
    {
        foreach (var obj in FObjectsBySpaceObjectIds.Values)
        {
            var o = (OpcSyncedObject)obj;
            o.SpaceObject = null;
        }

        foreach (var prop in FPropertiesSpacePropertyIds.Values)
        {
            var p = (OpcSyncedProperty)prop;
            p.SpaceProperty = null;
        }
    }

    /// <summary>
    /// Returns true on success and also when the object is skipped (already linked, not eligible,
    /// or no template); it returns false only for `OPCObjectNull` and throws for any other failure
    /// result.
    /// </summary>
    public bool AddObject(IObject obj, out string fullName, out string error)
    {
        fullName = string.Empty;
        error = string.Empty;
        //Если объект уже связан с ОРС объектом - то не трогаем его
        if (FObjectsBySpaceObjectIds.ContainsKey(obj.Id))
            return true;
        //Проверяем можем ли объект попасть в ОРС (Напримет ReferenceVariableDescriptor тут быть не должно)
        if (!CanCreateInOpc(obj))
        {
            if (_logger.IsEnabled(LogLevel.Error))
                _logger.LogError("Пропускаем создание объекта '{Name}', Id = {Id}", obj.FullName(), obj.Id);
            return true;
        }
        //Просматриваем предков объекта находя его ОРС родителя и шаблонный объект для связи с данным объектом
        if (!GetObjectOpcTemplate(obj, out var opcParent, out var template))
        {
            if (_logger.IsEnabled(LogLevel.Error))
                _logger.LogError("Не найден OPC шаблон для объекта '{Name}', Id = {Id}", obj.FullName(), obj.Id);
            return true;
        }
        //Создаем объекты под-объектов и сопоставление объекта с OPC объектом если его Parent::OPCProperty и его OPCProperty не равны null
        var result = AddTemplateObject(obj, out fullName, opcParent, template, ref error);
        // `AddTemplateObject` returns `OPCObjectNull` when the object or its parent has no OPC
        // definition, so that case is reported as false instead of an exception.
        switch (result)
        {
            case EAddTemplateObject.Good:
            case EAddTemplateObject.SetPropertiesOPCIDs:
                if (_logger.IsEnabled(LogLevel.Trace))
                    _logger.LogTrace("Сгенерирован объект плагина '{FullName}' для объекта пространства '{ObjFullName}'", fullName, obj.FullName());
                break;
            case EAddTemplateObject.OPCObjectNull:
                return false;
            default:
                // `GetOPCPath` (no ancestor of the parent's type in the template) and
                // `ErrOPCAddObject` end up here, with the message collected in `error`.
                throw new InvalidOperationException("Произошла ошибка при генерации объекта плагина для объекта '" + obj.FullName() + "': " + error);
        }

        return true;
    }

    /// <summary>
    /// An unknown ID is a no-op. The OPC object stays in `FObjects` and under its owner; only its
    /// link and its property links are removed, and its state properties are reset.
    /// </summary>
    public void DeleteLinkWithSpaceObject(int spaceObjectId)
    {
        if (FObjectsBySpaceObjectIds.TryGetValue(spaceObjectId, out var syncedObject))
        {
            FObjectsBySpaceObjectIds.Remove(spaceObjectId);
            var o = (OpcSyncedObject)syncedObject;
            o.SpaceObject = null;

            foreach (var prop in syncedObject.Properties)
            {
                var pluginsProperty = (OpcSyncedProperty)prop;
                var spaceProperty = pluginsProperty.SpaceProperty;
                if (spaceProperty != null)
                    DeleteLinkWithSpaceProperty(spaceProperty.Id);
                // The scheduling mode is reset to 0 in the same pass that unlinks each space
                // property.
                if (prop.Definition.ID == ChannelSchedulingModeOpcTag)
                    prop.Value = 0;
            }

            // Activity is cleared in a second pass, after every property has been unlinked and the
            // scheduling mode reset.
            foreach (var prop in syncedObject.Properties)
                if (prop.Definition.ID == ActivityOpcTag)
                    prop.Value = false; // Первым появляется description, потом activity
        }
    }

    public void DeleteLinkWithSpaceProperty(int spacePropertyId)
    {
        if (FPropertiesSpacePropertyIds.TryGetValue(spacePropertyId, out var syncedProperty))
        {
            FPropertiesSpacePropertyIds.Remove(spacePropertyId);
            var prop = (OpcSyncedProperty)syncedProperty;
            prop.SpaceProperty = null;
        }
    }

    /// <summary>
    /// Returns null for unknown IDs, including the root's ID, which is never entered in `FObjects`.
    /// </summary>
    public IOpcObject ObjectByID(int ID)
    {
        FObjects.TryGetValue(ID, out var value);
        return value;
    }

    public IOpcObject GetObjectBySpaceId(int spaceObjectId)
    {
        FObjectsBySpaceObjectIds.TryGetValue(spaceObjectId, out var value);
        return value;
    }

    public IOpcProperty PropertyByID(int ID)
    {
        FProperties.TryGetValue(ID, out var value);
        return value;
    }

    public IOpcProperty PropertyBySpaceId(int spacePropertyId)
    {
        FPropertiesSpacePropertyIds.TryGetValue(spacePropertyId, out var value);
        return value;
    }

    /// <summary>
    /// `GenerateNameAndNumber` treats a result of `NO_OBJECT_NUMBER` as no free number left and
    /// throws.
    /// </summary>
    public int GetFreeObjectNumber(IOpcObject Owner, IOpcObjectDefinition ObjDef)
    {
        return Valnevia.Services.Space.Opc.AddressSpaceHelpers.GetFreeObjectNumber(this, Owner, ObjDef);
    }

    /// <summary>
    /// Raised only when `AddOrUpdateObject` creates a new synced object (intermediate path objects
    /// included), not when an existing child is reused.
    /// </summary>
    public event EventHandler<ObjectCreatedArgs> ObjectCreated;

    /// <summary>
    /// Walks up through `GetOpcParent` to the first ancestor that is already mirrored. If that
    /// ancestor has no own OPC definition, its own mirrored OPC parent is looked up recursively.
    /// When both map to the same synced object, the ancestor is skipped and the walk continues
    /// upward. Returns null if no ancestor is mirrored.
    /// </summary>
    private IReadOnlyObject FindOpcParent(IReadOnlyObject obj)
    {
        for (var opcParent = GetOpcParent(obj); opcParent != null; opcParent = GetOpcParent(opcParent))
            if (FObjectsBySpaceObjectIds.ContainsKey(opcParent.Id))
            {
                var opcPluginParent = opcParent.Definition.Get(Constants.PROP_OPCOBJECT_DEFINITION, -1) == -1
                    ? FindOpcParent(opcParent)
                    : null;
                if (opcPluginParent == null ||
                    FObjectsBySpaceObjectIds[opcPluginParent.Id] !=
                    FObjectsBySpaceObjectIds[opcParent.Id])
                    return opcParent;
            }

        return null;
    }

    /// <summary>
    /// Breadth-first search upward through definition `Parents` for the definition whose type and
    /// `UserID` match the OPC parent; `parentType`, when given, restricts the first step. The match
    /// itself is dropped and the rest is reversed into top-down creation order. Example: target T
    /// with parents T→A→B→P and P matching gives path [A,B,P], then [A,B], then [B,A]. Returns null
    /// when nothing matches, or when a path longer than `shortest` is reached.
    /// </summary>
    private IEnumerable<IOpcObjectDefinition> FindOPCPath(int opcParentType, int opcParentSubType,
        IOpcObjectDefinition target, IOpcObjectDefinition parentType, int shortest)
    {
        var paths = new List<IList<IOpcObjectDefinition>>();
        foreach (var p in target.Parents)
            if (parentType == null || p == parentType)
                paths.Add(new List<IOpcObjectDefinition> { p });

        while (paths.Count > 0)
        {
            var newPaths = new List<IList<IOpcObjectDefinition>>();
            foreach (var path in paths)
            {
                if (path.Count > shortest)
                    return null;
                var cur = path.Last();
                if (cur.Type == (ObjectType)opcParentType && cur.UserID == opcParentSubType)
                {
                    path.RemoveAt(path.Count - 1);
                    return path.Reverse();
                }

                // The search does not climb past type -1 definitions or names starting with '*',
                // nor past a definition of the parent's type, unless it is a `SubAgregat` with a
                // different `UserID`.
                if (cur.Type != (ObjectType)(-1) && cur.Name.FirstOrDefault() != '*')
                    if (cur.Type != (ObjectType)opcParentType ||
                        (cur.Type == ObjectType.SubAgregat && cur.UserID != opcParentSubType))
                        foreach (var p in cur.Parents)
                            newPaths.Add(new List<IOpcObjectDefinition>(path) { p });
            }

            paths = newPaths;
        }

        return null;
    }

    /// <summary>
    /// Shared empty result meaning the object sits directly under its parent; null from
    /// `GetOpcPath` means no path was found.
    /// </summary>
    private static readonly IOpcObjectDefinition[] EmptyObjectsDefinitions = new IOpcObjectDefinition[0];

    /// <summary>
    /// Checks direct parents first, and falls back to the breadth-first search limited to 20
    /// levels.
    /// </summary>
    private IOpcObjectDefinition[] GetOpcPath(int opcParentType, int opcParentSubType, IOpcObjectDefinition template,
        IOpcObjectDefinition parentTemplate)
    {
        if (template.Parents.FirstOrDefault(p => p.Type == (ObjectType)opcParentType && p.UserID == opcParentSubType) !=
            null)
            return EmptyObjectsDefinitions;
        var result = FindOPCPath(opcParentType, opcParentSubType, template, parentTemplate, 20);
        if (result == null)
            return null;
        return result.ToArray();
    }

    /// <summary>
    /// A non-deleted incoming link flagged for OPC takes precedence over the tree parent; the
    /// result is null for a top-level object with no such link.
    /// </summary>
    private static IReadOnlyObject GetOpcParent(IReadOnlyObject obj)
    {
        var linkOpcParent = obj.IncomingLinks().FirstOrDefault(el => !el.IsDeleted() && el.IsForOpc()); //Для OPC
        if (linkOpcParent != null)
            return linkOpcParent.From;
        return obj.Parent();
    }

    /// <summary>
    /// The relation template is taken between the immediate parent and the object, but `opcParent`
    /// is then replaced by the nearest mirrored ancestor, which may be farther up or null. Returns
    /// false only when there is no immediate parent or no relation.
    /// </summary>
    private bool GetObjectOpcTemplate(IReadOnlyObject obj, out IReadOnlyObject opcParent,
        out IObjectRelation template)
    {
        template = null;
        opcParent = GetOpcParent(obj);
        if (opcParent != null)
        {
            template = _dic.RelationBetweenObjects(opcParent.Definition, obj.Definition);
            opcParent = FindOpcParent(obj); // Получаем ближайшего под-родителя
        }

        return template != null;
    }

    /// <summary>
    /// Returns the bare definition name when the OPC definition allows a single number or the
    /// minimum width is 0; otherwise returns name, underscore and a zero-padded number. Example:
    /// name "Line", width 3, number 7 gives "Line_007". With number -1 the result stays the pattern
    /// "Line_{0:D3}" for `GenerateNameAndNumber` to fill in.
    /// </summary>
    private string ObjectNameTemplate(IReadOnlyObject obj, IObjectRelation relation)
    {
        if (relation == null)
            throw new InvalidOperationException("Между объектом и его родителем нет связи");

        var definition = obj.Definition;
        var opcDefinitionId = definition.Get(Constants.PROP_OPCOBJECT_DEFINITION, -1);
        if (opcDefinitionId == -1)
            throw new InvalidOperationException("Для объекта не задан шаблонный объект OPC");
        var num = obj.GetNumber(NO_OBJECT_NUMBER);
        var objectName = definition.Name;
        if (!this._dic.PluginsDictionary.ObjectsDefinition.TryGetValue(opcDefinitionId, out var opcDefinition))
            throw new InvalidOperationException("Для объекта не задан шаблонный объект OPC");

        if (opcDefinition.MinNum == opcDefinition.MaxNum || definition.SubType.OPCMinNumberWidth == 0)
            return objectName;
        // Doubled braces keep `{0:D3}` as a literal placeholder in the interpolated string.
        var format = $"{objectName}_{{0:D{definition.SubType.OPCMinNumberWidth}}}";
        if (num != NO_OBJECT_NUMBER)
            format = string.Format(format, num);
        return format;
    }

    /// <summary>
    /// Resolves the parent synced object (or `Root` when no mirrored ancestor exists) and creates
    /// or reuses each intermediate template object between that parent and the object. Then it
    /// creates or reuses the object itself and links it to `obj`.
    /// </summary>
    private EAddTemplateObject AddTemplateObject(IObject obj, out string fullName, IReadOnlyObject opcParent,
        IObjectRelation template, ref string error)
    {
        IOpcObject parent = null;
        error = string.Empty;
        fullName = string.Empty;
        int parentType;
        int parentSubType;

        // В любом случае нужно обратиться к всем объектам до родителя находя пути из кэша
        if (opcParent != null)
        {
            // `FindOpcParent` only returns ancestors present in this map, so the indexer lookup
            // finds an entry.
            parent = FObjectsBySpaceObjectIds[opcParent.Id];
            var opcParentDefinitonId = opcParent.Definition.Get(Constants.PROP_OPCOBJECT_DEFINITION, -1);
            if (opcParentDefinitonId == -1 || !_dic.PluginsDictionary.ObjectsDefinition.TryGetValue(opcParentDefinitonId, out var opcParentDefinition))
            {
                error = "Для родителя объекта не задан ОРС шаблон объекта";
                return EAddTemplateObject.OPCObjectNull;
            }
            parentType = (int)opcParentDefinition.Type;
            parentSubType = opcParentDefinition.UserID;

        }
        else
        {
            parent = Root;
            parentType = -1; //ObjectTypes.otNone
            parentSubType = 0;
        }

        

        // Under the root (-1, 0) no intermediate objects are built; the object goes directly under
        // `Root`.
        if (parentType != -1 || parentSubType != 0)
        {
            var objDefId = obj.Definition.Get(Constants.PROP_OPCOBJECT_DEFINITION, -1);
            var parentDefId = obj.Definition.Get(Constants.PROP_OPCOBJECT_PARENT, -1);
            if (objDefId == -1 || !_dic.PluginsDictionary.ObjectsDefinition.TryGetValue(objDefId, out var objectDefinition))
            {
                error = "Для объекта не задан ОРС шаблон объекта";
                return EAddTemplateObject.OPCObjectNull;
            }

            // If the parent definition ID is missing, `parentDefinition` stays null and the path
            // search does not restrict its first step.
            _dic.PluginsDictionary.ObjectsDefinition.TryGetValue(parentDefId, out var parentDefinition);
            var opcPath = GetOpcPath(parentType, parentSubType, objectDefinition, parentDefinition);
            if (opcPath == null)
            {
                error = "В ОРС шаблоне нет предка с типом родительского объекта";
                return EAddTemplateObject.GetOPCPath;
            }

            foreach (var def in opcPath)
            {
                // Intermediate objects use their definition's `MinNum`, so an existing child with
                // that definition and number is reused. They get no space object, and every
                // defined property gets its default value.
                var num = def.MinNum;
                var syncedObject = AddOrUpdateObject(parent, null, def, propDef => true, def.PrintName, ref num);

                fullName = syncedObject.FullName;
                error = "";
                if (syncedObject == null)
                    return EAddTemplateObject.ErrOPCAddObject;
                parent = syncedObject;
            }
        }

        // Добавляет вместе с OPCProperty родителя и все под-объекты.
        // Если OPCProperty находится ниже в иерархии и child.GetOpcObject() = null, то нужно запускать при добавлении потомка
        var objNum = obj.GetNumber(1);
        // A missing number defaults to 1. Any number below -1 is written back as -1 so that a free
        // number is chosen, and the chosen number is stored afterwards. Example: stored -5 becomes
        // -1, a free number 3 is picked, and `SetNumber` then stores 3.
        var objNumWasOverwritten = false;
        if (objNum < NO_OBJECT_NUMBER)
        {
            objNum = NO_OBJECT_NUMBER;
            _space.SetNumber((SpaceObject)obj, objNum);
            objNumWasOverwritten = true;
        }

        var objName = ObjectNameTemplate(obj, template);
        var defId = obj.Definition.Get(Constants.PROP_OPCOBJECT_DEFINITION, -1);
        if (defId == -1 || !_dic.PluginsDictionary.ObjectsDefinition.TryGetValue(defId, out var definition))
        {
            fullName = string.Empty;
            error = $"Не найдено определение OPC объекта opcDefinitionId = {defId}";
            return EAddTemplateObject.ErrOPCAddObject;
        }
        // Only required, local properties get defaults here; properties mapped from the space
        // object are added by `PrepareAndAddProperties`.
        var res = AddOrUpdateObject(parent, obj, definition,
            propDef => propDef.Required && propDef.Visibility == PropertyVisibility.Local, objName, ref objNum);
        fullName = res.FullName;
        if (res == null)
            return EAddTemplateObject.ErrOPCAddObject;

        if (objNumWasOverwritten)
            _space.SetNumber((SpaceObject)obj, res.Number);

        return EAddTemplateObject.Good;
    }

    /// <summary>
    /// Reuses an owner child with the same definition ID and number. Otherwise it picks a name and
    /// number, creates the object, registers it in `FObjects` and adds the selected properties with
    /// defaults. The space link and mapped properties are applied in both cases, and the event
    /// fires only on creation.
    /// </summary>
    private IOpcObject AddOrUpdateObject(
        IOpcObject owner,
        IObject spaceObject,
        IOpcObjectDefinition newObjectDefinition,
        Func<IOpcPropertyDefinition, bool> addPropertySelector,
        string newObjectName,
        ref int newObjectNumber)
    {
        // Copied because a `ref` parameter cannot be captured by the lambda below.
        var number = newObjectNumber;
        var syncedObject =
            (OpcSyncedObject)owner.Children.FirstOrDefault(c => c.Definition.ID == newObjectDefinition.ID &&
                                                                c.Number == number);
        var objectWasAdded = false;
        if (syncedObject == null)
        {
            objectWasAdded = true;
            var name = GenerateNameAndNumber(newObjectName, ref newObjectNumber, newObjectDefinition, owner);
            // With a space object, its own name replaces the generated one, but the number chosen
            // by `GenerateNameAndNumber` is kept.
            if (spaceObject != null)
                name = spaceObject.Name;
            syncedObject = new OpcSyncedObject(
                spaceObject, GenerateID(), newObjectNumber, name, "", null,
                new List<IOpcProperty>(),
                newObjectDefinition, owner);

            FObjects[syncedObject.ID] = syncedObject;
            foreach (var propDef in newObjectDefinition.Properties.Where(addPropertySelector))
                AddProperty(syncedObject, propDef, propDef.DefaultValue,
                    DateTime.UtcNow);
        }

        syncedObject = (OpcSyncedObject)AddSpaceObjectToSyncedObject(spaceObject, syncedObject);
        if (spaceObject != null) PrepareAndAddProperties(spaceObject, syncedObject);

        if (objectWasAdded && ObjectCreated != null)
            new ObjectCreatedArgs(owner, syncedObject).Raise(this, ref ObjectCreated);

        return syncedObject;
    }

    /// <summary>
    /// A null value falls back to the definition default. An existing property on the owner with
    /// the same definition ID gets its value and timestamp overwritten; otherwise a new one with
    /// `Quality.Good` and no space link is created and registered.
    /// </summary>
    private IOpcProperty AddProperty(
        IOpcObject Owner,
        IOpcPropertyDefinition Definition,
        object Value,
        DateTime Timestamp)
    {
        var p = Owner.PropertyByID(Definition.ID);
        if (Value == null)
            Value = Definition.DefaultValue;

        if (p == null)
        {
            var opcProp = new OpcSyncedProperty(
                _space,
                null,
                GenerateID(),
                Owner,
                Definition,
                Value,
                Timestamp,
                Quality.Good);

            FProperties[opcProp.ID] = opcProp;
            return opcProp;
        }

        p.Value = Value;
        p.Timestamp = Timestamp;
        return p;
    }

    private void PrepareAndAddProperties(IObject obj, IOpcObject pluginsObject)
    {
        // Only space properties mapped to an OPC property and not yet linked are handled, so
        // repeated calls do not relink or overwrite already linked ones.
        var properties = obj.Properties.Where(p => p.Definition.OpcProperty != null && !FPropertiesSpacePropertyIds.ContainsKey(p.Id));
        foreach (var spaceProp in properties)
        {
            var value = spaceProp.GetValueAsObject();
            // For definition type 1491, a value that is empty or not a string is replaced by the
            // object's name.
            if ((int)spaceProp.Definition.Type == 1491 && string.IsNullOrEmpty(value as string))
                value = obj.Name;
            var prop = AddProperty(pluginsObject, spaceProp.Definition.OpcProperty, value,
                spaceProp.Timestamp.UtcDateTime);
            AddSpacePropertyToSyncedProperty((IProperty)spaceProp, (OpcSyncedProperty)prop);
        }
    }

    /// <summary>
    /// The name is used as a format string with the number; a name without a placeholder comes back
    /// unchanged. Example: "Line_{0:D3}" with number 4 gives "Line_004".
    /// </summary>
    private string GenerateNameAndNumber(string name, ref int objectNumber, IOpcObjectDefinition objDef,
        IOpcObject owner)
    {
        string objName;
        //Если есть номер - то нужно проверить существует ли объект с таким номером, если нет то создать
        if (objectNumber != NO_OBJECT_NUMBER)
        {
            CheckAndAdjustNumber(ref objectNumber, objDef, owner);
            objName = string.Format(name, objectNumber);
        }
        else
        {
            objectNumber = GetFreeObjectNumber(owner, objDef);
            if (objectNumber == NO_OBJECT_NUMBER)
                throw new InvalidOperationException("Нет свободных номеров для объектов указанного типа: " +
                                                    objDef.Name);

            objName = string.Format(name, objectNumber);
        }

        return objName;
    }

    /// <summary>
    /// Definitions allowing fewer than two numbers are not checked: with MinNum 1 and MaxNum 1,
    /// 1-1+1 = 1, so it returns at once. A collision moves the number to a free one; `Root` and
    /// `Agregat` children collide by type alone, other children by type and `UserID`.
    /// </summary>
    private void CheckAndAdjustNumber(ref int objectNumber, IOpcObjectDefinition definition, IOpcObject owner)
    {
        if (definition.MaxNum - definition.MinNum + 1 < 2)
            return;

        var number = objectNumber;
        switch (definition.Type)
        {
            case ObjectType.Root:
            case ObjectType.Agregat:
                if (owner.Children.FirstOrDefault(o => o.Definition.Type == definition.Type && o.Number == number) ==
                    null)
                    return;

                objectNumber = GetFreeObjectNumber(owner, definition);
                return;

            default:
                if (owner.Children.FirstOrDefault(o =>
                            o.Definition.Type == definition.Type && o.Definition.UserID == definition.UserID &&
                            o.Number == number) ==
                    null)
                    return;

                objectNumber = GetFreeObjectNumber(owner, definition);
                return;
        }
    }

    /// <summary>
    /// A null space object leaves the existing link untouched. Otherwise the old space ID key is
    /// removed before the new one is added, so each synced object has at most one key in the map.
    /// </summary>
    private IOpcObject AddSpaceObjectToSyncedObject(IObject spaceObject, OpcSyncedObject opcSyncedObject)
    {
        if (spaceObject == null)
            return opcSyncedObject;

        var synedSpaceObject = opcSyncedObject.SpaceObject;
        if (synedSpaceObject != null)
            FObjectsBySpaceObjectIds.Remove(synedSpaceObject.Id);
        opcSyncedObject.SpaceObject = spaceObject;
        if (spaceObject != null)
            FObjectsBySpaceObjectIds[spaceObject.Id] = opcSyncedObject;

        return opcSyncedObject;
    }

    /// <summary>
    /// Unlike objects, passing null here clears the link and removes the old key.
    /// </summary>
    private IOpcProperty AddSpacePropertyToSyncedProperty(IProperty spaceProperty, OpcSyncedProperty opcSyncedProperty)
    {
        var syncedSpaceProperty = opcSyncedProperty.SpaceProperty;
        if (syncedSpaceProperty != null)
            FPropertiesSpacePropertyIds.Remove(syncedSpaceProperty.Id);
        opcSyncedProperty.SpaceProperty = spaceProperty;
        if (spaceProperty != null)
            FPropertiesSpacePropertyIds[spaceProperty.Id] = opcSyncedProperty;

        return opcSyncedProperty;
    }

    /// <summary>
    /// Определяет, необходимо ли создать ОРС-объект, соответствующий обычному объекту
    /// </summary>
    /// <param name="object">Обычный объект</param>
    /// <returns><see langword="true"/>, если  нужно создать ОРС-объект </returns>
    private bool CanCreateInOpc(IObject @object)
    {
        // Eligible when the definition type is 10, when the object is a function controller, or
        // when an OPC-flagged incoming link comes from an object of type -1 or 10, from a control
        // device, or from an already mirrored object.
        return (@object.Definition.Type == (SpaceObjectType)10) ||
            @object.Is(ObjectConsts.FunctionControler) //Контроллер
            || @object.IncomingLinks().Any(l => (l.From.Is((SpaceObjectType)(-1)) || l.From.Is((SpaceObjectType)10) || l.From.Is(ObjectConsts.ControlDevices) || FObjectsBySpaceObjectIds.TryGetValue(l.From.Id, out _)) && l.IsForOpc());
    }

    /// <summary>
    /// Atomic increment of the shared static counter, so concurrent instances never hand out the
    /// same ID.
    /// </summary>
    private int GenerateID()
        => Interlocked.Increment(ref FNextID);
}
