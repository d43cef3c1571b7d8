using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using VELRENIA.Model.DLMS;

namespace Grid
{
    /// <summary>
    /// Progress of a long operation: a share 0..1 and a text.
    /// </summary>
    public class ProgressStep
    {
        public ProgressStep(double percent, string text)
        {
            Percent = percent;
            Text = text;
        }

        public double Percent { get; }

        public string Text { get; }
    }

    /// <summary>
    /// A change of a source property as the configurator model sees it.
    /// </summary>
    public class PropertyBaseChangedEventArg : EventArgs
    {
        public PropertyBaseChangedEventArg(PropertyChangedEventArgs<Property> args)
        {
            Args = args ?? throw new ArgumentNullException(nameof(args));
        }

        public PropertyChangedEventArgs<Property> Args { get; }

        public Property Property => Args.Property;

        public bool ValueChanged => !Equals(Args.OldValue, Args.NewValue);
    }

    /// <summary>
    /// The calls the configurator model makes on space objects and properties, over the objects of
    /// the address space (048).
    /// </summary>
    public static class ObjectExtentions
    {
        /// <summary>Name of the protocol whose specification is a property's DLMS address.</summary>
        public const string DlmsProtocol = "DLMS";

        /// <summary>Children by links of the relation (Contains by default).</summary>
        public static IEnumerable<SpaceObject> Children(this SpaceObject obj, Relation relation = Relation.Contains) =>
            obj.AllLinks.Where(l => relation == Relation.Any || l.Definitition?.Type == relation).Select(l => l.To);

        public static IEnumerable<SpaceObject> ChildrenOfType(this SpaceObject obj, ObjectConsts type) =>
            obj.Children().Where(c => c.Definition.ID == (int)type);

        public static SpaceObject ChildOfType(this SpaceObject obj, ObjectConsts type) => obj.ChildrenOfType(type).FirstOrDefault();

        public static SpaceObject Child(this SpaceObject obj, ObjectConsts type) => obj.ChildOfType(type);

        public static SpaceObject Parent(this SpaceObject obj) =>
            obj.AllIncomingLinks.Where(l => l.Definitition?.Type == Relation.Contains).Select(l => l.From).FirstOrDefault();

        public static bool IsAgent(this SpaceObject obj) => obj?.Definition.IsAgent() == true;

        public static bool IsLogicalChannel(this SpaceObject obj) => obj?.Definition.IsLogicalChannel() == true;

        /// <summary>The device under an agent (the object itself when it is a device).</summary>
        public static SpaceObject DeviceForAgent(this SpaceObject node)
        {
            if (node == null)
                return null;
            if (node.Definition.IsDevice())
                return node;
            if (!node.Definition.IsAgent() && node.Definition.Type != ObjectType.GenericCommunicationNode)
                return null;
            return node.Children(Relation.Any).FirstOrDefault(c => c.Definition.IsDevice())
                ?? (node.Definition.Type == ObjectType.GenericCommunicationNode ? node : null);
        }

        /// <summary>The device of the object: itself, the device under its agent, or the nearest one up the tree.</summary>
        public static SpaceObject GetDevice(this SpaceObject obj)
        {
            for (var node = obj; node != null && node.Definition.Type != ObjectType.Undefined; node = node.Parent())
            {
                if (node.Definition.IsDevice())
                    return node;
                if (node.Definition.IsAgent() || node.Definition.Type == ObjectType.GenericCommunicationNode)
                    return node.DeviceForAgent();
            }
            return null;
        }

        /// <summary>Objects of the given types anywhere below the object.</summary>
        public static IEnumerable<SpaceObject> GetChildFromTree(this SpaceObject obj, IEnumerable<ObjectConsts> types)
        {
            var ids = new HashSet<int>(types.Select(t => (int)t));
            foreach (var child in obj.Children())
            {
                if (ids.Contains(child.Definition.ID))
                    yield return child;
                foreach (var below in child.GetChildFromTree(ids.Select(i => (ObjectConsts)i)))
                    yield return below;
            }
        }

        /// <summary>
        /// The object's number: its ObjectNumber property when set, else its position among its
        /// parent's children of the same definition, counted from <paramref name="start"/>.
        /// </summary>
        public static int GetNumber(this SpaceObject obj, int start)
        {
            var number = obj.FindProperty(PropertyType.ObjectNumber)?.Value;
            if (number != null && !(number is DBNull))
                return Convert.ToInt32(number, CultureInfo.InvariantCulture);
            var parent = obj.Parent();
            if (parent == null)
                return start;
            var same = parent.Children().Where(c => c.Definition.ID == obj.Definition.ID).OrderBy(c => c.Id).ToList();
            var index = same.FindIndex(c => c.Id == obj.Id);
            return index < 0 ? start : start + index;
        }

        public static bool CheckTag(this SpaceObject obj, TagID tag) => obj.Definition.CheckTag(tag);

        public static bool CheckTag(this IObjectDefinition definition, TagID tag) => ObjectDefinitionExtentions.CheckTag(definition, tag);

        /// <summary>True when the definition has every one of the tags.</summary>
        public static bool CheckTags(this IObjectDefinition definition, IEnumerable<TagID> tags) => ObjectDefinitionExtentions.CheckTags(definition, tags);


        /// <summary>The value of the object's Value property.</summary>
        public static T Get<T>(this SpaceObject obj) => obj.Get<T>(PropertyType.Value);

        public static T Get<T>(this SpaceObject obj, PropertyType type)
        {
            var property = obj.FindProperty(type);
            return property == null ? default : property.Get<T>();
        }

        /// <summary>Writes the object's Value property.</summary>
        public static void Set(this SpaceObject obj, object value) => obj.Set(PropertyType.Value, value);

        public static void Set<T>(this SpaceObject obj, PropertyType type, T value) => obj.Set(type, (object)value);

        public static void Set(this SpaceObject obj, PropertyType type, object value)
        {
            var property = obj.FindProperty(type) ?? throw new InvalidOperationException($"{obj.Definition.Name}: no property {type}");
            property.Set(obj, value, Quality.Good, DateTimeOffset.UtcNow);
        }

        /// <summary>The value converted to <typeparamref name="T"/>; default when there is none.</summary>
        public static T Get<T>(this Property property)
        {
            var value = property.Value;
            if (value == null || value is DBNull)
                return default;
            if (value is T typed)
                return typed;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static void Set(this Property property, object value, DateTimeOffset timestamp, Quality quality) =>
            property.Set(property, value, quality, timestamp);

        /// <summary>The device object's properties that carry a DLMS address.</summary>
        public static IEnumerable<Property> DLMSProperties(this SpaceObject obj, bool withNested)
        {
            foreach (var property in obj.Properties.Where(p => p.Definition.DlmsSpecification() != null))
                yield return property;
            if (!withNested)
                yield break;
            foreach (var child in obj.Children())
                foreach (var property in child.DLMSProperties(true))
                    yield return property;
        }

        /// <summary>The DLMS address of the property, "CID=..;LN=..;Att=..".</summary>
        public static string DLMSSpecs(this Property property) => property.Definition.DLMSSpecs();

        public static string DLMSSpecs(this IPropertyDefinition definition)
        {
            var spec = definition.DlmsSpecification() ?? throw new InvalidOperationException($"{definition.Name}: no DLMS specification");
            var parts = SpecParts(spec);
            return $"CID={parts["CID"]};LN={parts["LN"]};Att={parts["Att"]}";
        }

        /// <summary>The definition of the object's property of the type, or null.</summary>
        public static IPropertyDefinition GetProperty(this IObjectDefinition definition, PropertyType type) =>
            definition.Properties.Concat(definition.PropertiesStatic).FirstOrDefault(p => p.Type == type);

        public static bool IsWriteableValue(this IPropertyDefinition definition) =>
            PropertyDefinitionExtensions.IsWriteableValue(definition);

        /// <summary>A further key of the DLMS specification (DataType, CloseSession ...), or the default.</summary>
        public static T DLMSMetaAttribute<T>(this IPropertyDefinition definition, string name, T defaultValue)
        {
            var spec = definition.DlmsSpecification();
            if (spec == null || !SpecParts(spec).TryGetValue(name, out var text) || string.IsNullOrEmpty(text))
                return defaultValue;
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        private static string DlmsSpecification(this IPropertyDefinition definition) =>
            definition.ProtocolSpecifications?
                .FirstOrDefault(s => string.Equals(s.Protocol, DlmsProtocol, StringComparison.OrdinalIgnoreCase))?.Specification;

        private static Dictionary<string, string> SpecParts(string spec) =>
            spec.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2)
                .ToDictionary(p => p[0].Trim(), p => p[1].Trim(), StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Property lookups by type.
    /// </summary>
    public static class FnFinders
    {
        public static Property FindProperty(this SpaceObject obj, PropertyType type) =>
            obj.Properties.FirstOrDefault(p => p.Definition.Type == type);
    }

    /// <summary>
    /// The address space calls of the configurator model.
    /// </summary>
    public static class AddressSpaceBridge
    {
        public static SpaceObject Root(this AddressSpace space, ObjectConsts rootType, bool create = false) =>
            AddressSpaceExtentions.Root<SpaceObject, Property, Link>(space, rootType, create);

        public static SpaceObject AddObject(this AddressSpace space, SpaceObject where, ObjectConsts what) =>
            AddressSpaceExtentions.AddObject<SpaceObject, Property, Link>(space, where, what);

        /// <summary>A new object of the type in a space of its own, not in this one.</summary>
        public static SpaceObject CreateObjectInstance(this AddressSpace space, int type) =>
            new AddressSpaceInMemory(space.Dictionary, null, null).AddObject(null, space.Dictionary.GetObjectByID(type));

        /// <summary>Deletes the object.</summary>
        public static void RemoveObject(this AddressSpace space, SpaceObject obj) => space.Delete(obj);
    }

    /// <summary>
    /// Tags the configurator checks on definitions.
    /// </summary>
    public static class Tags
    {
        /// <summary>The agent is a communicator (a data concentrator with USPD functions).</summary>
        public const TagID IsCommunicator = TagID.VELRENIAConfigFunctionUSPD;
    }

    public static class SwiftTags
    {
        /// <summary>A configuration object that every device of the configurator carries.</summary>
        public const TagID ValneviaConfigObjectTag = TagID.VELRENIAConfig;
    }

    public static class RightLogicUtils
    {
        /// <summary>Definitions offered in the list of objects the configurator can add.</summary>
        public const TagID DefaultShowedIncludingListTag = TagID.SwiftObject;
    }

    /// <summary>
    /// Text form of property values in DlmsCosem command files: numbers in invariant culture,
    /// booleans as true/false, byte strings as hex pairs.
    /// </summary>
    public static class PropertyExtensions
    {
        public static string EncodedValue(this IPropertyDefinition definition, object value) => EncodedValue(value);

        public static string EncodedValue(this object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case byte[] bytes:
                    return VELRENIA.Model.DLMS.Utils.ByteArrayToHexString(bytes);
                case bool b:
                    return b ? "true" : "false";
                case DateTime d:
                    return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case Enum e:
                    return Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>The value of an encoded text, of the value type.</summary>
        public static object DecodeValue(this string text, PropertyValueType valueType)
        {
            switch (valueType)
            {
                case PropertyValueType.I1: return DecodedValue(typeof(sbyte), text);
                case PropertyValueType.UI1: return DecodedValue(typeof(byte), text);
                case PropertyValueType.I2: return DecodedValue(typeof(short), text);
                case PropertyValueType.UI2: return DecodedValue(typeof(ushort), text);
                case PropertyValueType.I4: return DecodedValue(typeof(int), text);
                case PropertyValueType.UI4: return DecodedValue(typeof(uint), text);
                case PropertyValueType.R4: return DecodedValue(typeof(float), text);
                case PropertyValueType.R8:
                case PropertyValueType.Currency: return DecodedValue(typeof(double), text);
                case PropertyValueType.Date: return DecodedValue(typeof(DateTime), text);
                case PropertyValueType.Bool: return DecodedValue(typeof(bool), text);
                case PropertyValueType.Array: return DecodedValue(typeof(byte[]), text);
                default: return text;
            }
        }

        /// <summary>The value of a command file text, of the definition's value type.</summary>
        public static object DecodedValue(this IPropertyDefinition definition, string text) =>
            DecodedValue(definition.TypeOfValue ?? typeof(string), text);

        private static object DecodedValue(Type type, string text)
        {
            if (type == typeof(byte[]))
                return VELRENIA.Model.DLMS.Utils.HexStringToByteArray(text);
            if (type == typeof(string))
                return text;
            if (string.IsNullOrWhiteSpace(text))
                return null;
            if (type == typeof(bool))
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The storage end the model calls when it closes.
    /// </summary>
    public static class StorageExtensions
    {
        public static void Close(this Valnevia.Space.Storage.ISpaceStorage storage) => (storage as IDisposable)?.Dispose();
    }
}

namespace Grid
{
    /// <summary>
    /// Access level of the configurator to a device (the agent's DeviceAccessLevel property).
    /// </summary>
    public enum DeviceAccessLevel
    {
        NoAccess = 0,
        ReaderLevel = 1,
        UserLevel = 2,
        AdminLevel = 3,
    }

    /// <summary>
    /// One link of a batch the address space reports as created.
    /// </summary>
    public class LinkBaseCreatedEventArg : EventArgs
    {
        public LinkBaseCreatedEventArg(Valnevia.Services.Space.Link link)
        {
            Link = link;
        }

        public Valnevia.Services.Space.Link Link { get; }
    }

    /// <summary>
    /// One link of a batch the address space reports as removed.
    /// </summary>
    public class LinkBaseRemovedEventArg : EventArgs
    {
        public LinkBaseRemovedEventArg(Valnevia.Services.Space.Link link)
        {
            Link = link;
        }

        public Valnevia.Services.Space.Link Link { get; }
    }
}

namespace Grid
{
    /// <summary>
    /// An address space kept in memory only (templates of devices and channels): the space of the
    /// services part over the storage stub of the storage part.
    /// </summary>
    public class AddressSpaceInMemory : Valnevia.Services.Space.AddressSpace
    {
        /// <param name="dictionary">The dictionary of the definitions.</param>
        /// <param name="storage">Not used: the space keeps its objects in memory.</param>
        /// <param name="logger">Not used: the space does not log.</param>
        public AddressSpaceInMemory(Valnevia.Data.Space.ISpaceDictionary dictionary, object storage, object logger)
            : base(new Valnevia.Space.Storage.AddressSpaceStorageStub(), dictionary,
                Microsoft.Extensions.Logging.Abstractions.NullLogger<Valnevia.Services.Space.AddressSpace>.Instance)
        {
        }
    }
}

namespace Grid
{
    /// <summary>
    /// The rules calls of the configurator model, over the space logic of the services part.
    /// </summary>
    public static class SpaceLogicBridge
    {
        public static SpaceObject Add(this Valnevia.Services.Space.Logic.ISpaceLogic<SpaceObject, Property, Link> logic, SpaceObject where, ObjectConsts what) =>
            logic.AddObject(where, logic.Space.Dictionary.GetObjectByID((int)what));

        public static SpaceObject Add(this Valnevia.Services.Space.Logic.ISpaceLogic<SpaceObject, Property, Link> logic, SpaceObject where, Valnevia.Swift.Model.Core.ChannelType what) =>
            logic.Add(where, (ObjectConsts)(int)what);

        public static SpaceObject Add(this Valnevia.Services.Space.Logic.ISpaceLogic<SpaceObject, Property, Link> logic, SpaceObject where, Valnevia.Swift.Model.Core.DeviceType what) =>
            logic.Add(where, (ObjectConsts)(int)what);
    }
}
