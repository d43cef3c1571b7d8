using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Logic;
using Valnevia.Space.Dictionary;

namespace Valnevia.Services.Space.Extensions;

/// <summary>
/// Walks the object tree of an address space: containment (Contains links) up and down, agents and
/// their devices (an agent links to its device), numbers and values of properties.
/// </summary>
public static class ObjectTreeExtensions
{
    /// <summary> Live outgoing links </summary>
    public static IEnumerable<IReadOnlyLink> Links(this IReadOnlyObject o) => o.AllLinks.Where(l => l.IsAlive());

    /// <summary> Live incoming links </summary>
    public static IEnumerable<IReadOnlyLink> IncomingLinks(this IReadOnlyObject o) => o.AllIncomingLinks.Where(l => l.IsAlive());

    /// <summary> The object that contains this one through a live link, or null for a root </summary>
    public static O Parent<O>(this O o) where O : IReadOnlyObject
        => (O)o.IncomingLinks().FirstOrDefault(l => l.Definitition?.Type == Relation.Contains)?.From;

    /// <summary> Objects contained in this one </summary>
    public static IEnumerable<O> Children<O>(this O o) where O : IReadOnlyObject
        => o.Links().Where(l => l.Definitition?.Type == Relation.Contains).Select(l => (O)l.To);

    /// <summary> Objects this one links to through any live link that meet the condition </summary>
    public static IEnumerable<O> Children<O>(this O o, Predicate<O> condition) where O : IReadOnlyObject
        => o.Links().Select(l => (O)l.To).Where(c => condition(c));

    public static O SubObject<O>(this O o, Predicate<O> condition) where O : IReadOnlyObject
        => o.Children(condition).FirstOrDefault();

    /// <summary> The object an agent links to as its target (the agent definition's target kind) </summary>
    public static O GetAgentTarget<O>(this O agent) where O : IReadOnlyObject
    {
        var target = agent.Definition.GetAgentTarget();
        return target == null ? default : agent.SubObject(c => c.Definition.ID == target.ID);
    }

    public static O SubObjectOfType<O>(this O o, int definitionId) where O : IReadOnlyObject
        => o.SubObject(c => c.Definition.ID == definitionId);

    public static O GetRoot<O>(this O o) where O : IReadOnlyObject
    {
        for (var parent = o.Parent(); parent != null; parent = o.Parent())
            o = parent;
        return o;
    }

    /// <summary> This object or the nearest one above it of the kind </summary>
    public static O GetParentOfTypeRecursive<O>(this O o, ObjectType type) where O : IReadOnlyObject
    {
        for (var node = o; node != null; node = node.Parent())
            if (node.Definition.Type == type)
                return node;
        return default;
    }

    /// <summary> The device of an agent: the device itself, or the device it links to </summary>
    public static O DeviceForAgent<O>(this O node) where O : IReadOnlyObject
    {
        if (node == null || node.Definition.IsDevice())
            return node;
        if (!node.Definition.IsAgent() && node.Definition.Type != ObjectType.GenericCommunicationNode)
            return default;
        var device = node.SubObject(c => c.Definition.IsDevice());
        return device != null || node.Definition.Type != ObjectType.GenericCommunicationNode ? device : node;
    }

    /// <summary> The device of this object or of the nearest agent above it </summary>
    public static O GetDevice<O>(this O o) where O : IReadOnlyObject
    {
        for (var node = o; node != null && node.Definition.Type != ObjectType.Undefined; node = node.Parent())
        {
            if (node.Definition.IsDevice()) return node;
            if (node.Definition.IsAgent() || node.Definition.Type == ObjectType.GenericCommunicationNode)
                return node.DeviceForAgent();
        }
        return default;
    }

    /// <summary> This object or the nearest agent above it; for a device, its first agent </summary>
    public static O GetAgent<O>(this O o) where O : IReadOnlyObject
    {
        if (o.Definition.IsDevice())
            return (O)o.IncomingLinks().Select(l => l.From).FirstOrDefault(f => f.Definition.IsAgent());
        for (var node = o; node != null; node = node.Parent())
            if (node.Definition.IsAgent())
                return node;
        return default;
    }

    /// <summary> The nearest logical channel above the object (or the object itself) </summary>
    public static O GetLogicalChannel<O>(this O o) where O : IReadOnlyObject
    {
        for (var node = o; node != null; node = node.Parent())
            if (node.Definition.IsLogicalChannel())
                return node;
        return default;
    }

    public static IEnumerable<O> ChildAgents<O>(this O o) where O : IReadOnlyObject
        => o.Children().Where(c => c.Definition.IsAgent());

    public static IEnumerable<O> LogicalChannels<O>(this O o) where O : IReadOnlyObject
        => o.Children().Where(c => c.Definition.IsLogicalChannel());

    /// <summary> Groups of channels directly under the object </summary>
    public static IEnumerable<O> ChannelsGroup<O>(this O o) where O : IReadOnlyObject
        => o.Children().Where(c => c.Definition.Is(ObjectConsts.ChannelsGroup));

    /// <summary> The service equipment set of a device </summary>
    public static O GetEquipmentSet<O>(this O device) where O : IReadOnlyObject
        => FnController.GetEquipmentSet(device);

    /// <summary> The storage of external devices: the first object tagged so, searched from the roots down </summary>
    public static O GetExternalDevicesForServer<O>(this O o, ISpace space) where O : IReadOnlyObject
    {
        var queue = new Queue<IReadOnlyObject>(space?.Roots ?? (IEnumerable<IReadOnlyObject>)new IReadOnlyObject[] { o.GetRoot() });
        var seen = new HashSet<int>();
        while (queue.Count > 0)
        {
            var node = queue.Dequeue();
            if (!seen.Add(node.Id)) continue;
            if (node.CheckTag(TagIDs.TAG_EXTERNAL_DEVICES_RZA)) return (O)node;
            foreach (var c in node.Children()) queue.Enqueue(c);
        }
        return default;
    }

    public static bool IsObjectWaitingAgents(this IReadOnlyObject o) => PairObjects.IsObjectWaitingAgents(o);

    public static bool CheckTag(this IReadOnlyObject o, TagID tag) => o.Definition.CheckTag(tag);

    public static bool EqualSubType(this IReadOnlyObject o, ObjectSubtype subtype) => o.Definition.EqualSubType(subtype);

    /// <summary> The object's own number (its ObjectNumber property) </summary>
    public static int GetNumber(this IReadOnlyObject o, int defaultValue = 0)
        => o.Get(PropertyType.OperationalAttributeNumber, defaultValue);

    /// <summary> The value of the object's property converted to T, or defaultValue when it has none </summary>
    public static T Get<T>(this IReadOnlyObject o, PropertyType type, T defaultValue = default)
    {
        var property = o[type];
        return property == null ? defaultValue : property.Get(defaultValue);
    }

    /// <summary> The property's value converted to T, or defaultValue when it is null </summary>
    public static T Get<T>(this IReadOnlyProperty property, T defaultValue = default)
    {
        var value = property?.Value;
        if (value == null)
            return defaultValue;
        if (value is T t)
            return t;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return type.IsEnum
            ? (T)Enum.ToObject(type, Convert.ToInt64(value))
            : (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary> Kinds of the logical structure (logic objects, energy system, projects) </summary>
    public static bool IsLogicalType(this IObjectDefinition definition)
        => definition.Type is > ObjectType.BeginLogicalObjects and < ObjectType.EndLogicalObjects
            or > ObjectType.BeginEnergoSystem and < ObjectType.EndEnergoSystem
            or > ObjectType.BeginProjectObjects and < ObjectType.EndProjectObjects;

    /// <summary> Sets the object's own number </summary>
    public static void SetNumber<O, P, L>(this IAddressSpace<O, P, L> space, O o, int number)
        where O : class, IObject where P : class, IReadOnlyProperty where L : class, ILink
    {
        if (space is ISpace s && o is SpaceObject so)
            s.SetNumber(so, number);
        else
            space.UpdateProperty(space, o, PropertyType.ObjectNumber, number);
    }

    /// <summary> Live outgoing links of a space object </summary>
    public static IEnumerable<Link> Links(this SpaceObject o) => o.AllLinks.Where(l => l.IsAlive());

    /// <summary> Live incoming links of a space object </summary>
    public static IEnumerable<Link> IncomingLinks(this SpaceObject o) => o.AllIncomingLinks.Where(l => l.IsAlive());

    /// <summary> The live link from the given object to this one, or null </summary>
    public static Link LinkFrom(this SpaceObject o, SpaceObject from) => o.IncomingLinks().FirstOrDefault(l => l.From == from);

    /// <summary> The link from this object to the given one (only a live one when alive is set), or null </summary>
    public static IReadOnlyLink LinkTo(this IReadOnlyObject o, IReadOnlyObject to, bool alive)
        => o.AllLinks.FirstOrDefault(l => l.To == to && (!alive || l.IsAlive()));

    /// <summary> Relation.Any matches any link </summary>
    public static bool Is(this IReadOnlyLink link, Relation type) => type == Relation.Any || link.Definitition?.Type == type;

    public static bool IsType(this IReadOnlyObject o, ObjectConsts type) => o.Definition.Is(type);

    public static ObjectConsts AsObjectConsts(this IReadOnlyObject o) => o.Definition.AsObjectConsts();

    /// <summary> The agent itself, or the first agent linked to the device </summary>
    public static O AgentForDevice<O>(this O device) where O : IReadOnlyObject
        => device.Definition.IsAgent() ? device : (O)device.IncomingLinks().Select(l => l.From).FirstOrDefault(f => f.Definition.IsAgent());

    /// <summary> Names from the root (included when withRoot) down to the object, joined by "\\" </summary>
    public static string FullName(this IReadOnlyObject o, bool withRoot = false)
    {
        var names = new List<string>();
        for (var node = o; node != null; node = node.Parent())
            names.Add(node.Name);
        if (!withRoot && names.Count > 1)
            names.RemoveAt(names.Count - 1);
        names.Reverse();
        return string.Join("\\", names);
    }

    /// <summary> Name, kind and id of the object for messages </summary>
    public static string StringInfo(this IReadOnlyObject o) => o == null ? "null" : $"'{o.Name}' ({o.Definition?.Name}, {o.Id})";

    public static PropertyType Type(this IReadOnlyProperty property) => property.Definition.Type;

    public static bool IsHistorical(this IReadOnlyProperty property) => property.Definition.IsHistorical();

    public static bool CheckTag(this IReadOnlyProperty property, TagID tag) => property.Definition.CheckTag(tag);

    /// <summary> The object's definition id is one of the ids </summary>
    public static bool IsType(this IReadOnlyObject o, IEnumerable<int> typeIds) => typeIds.Contains(o.Definition.ID);

    /// <summary> Objects this one links to through live links of the relation </summary>
    public static IEnumerable<O> Children<O>(this O o, Relation relation) where O : IReadOnlyObject
        => o.Links().Where(l => l.Is(relation)).Select(l => (O)l.To);

    /// <summary> This object or the nearest one above it of the definition </summary>
    public static O GetParentOfTypeRecursive<O>(this O o, ObjectConsts type) where O : IReadOnlyObject
    {
        for (var node = o; node != null; node = node.Parent())
            if (node.Definition.Is(type))
                return node;
        return default;
    }
}
