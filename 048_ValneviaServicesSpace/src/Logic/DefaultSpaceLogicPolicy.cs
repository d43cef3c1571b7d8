/*
 * Sets the default rules for which child relations an object may gain new children through, how
 * new objects are named, and which relations drive creation of sub-objects.
 * AvailbleRelationsDevice passes each relation of the owner's definition through
 * IsSupportNewNodes, which is a chain of tag and type checks. The two NameObject overloads build
 * names from the definition's name mask and minimum number width, and BaseNameObject consults the
 * parent relation's NoNumberInName flag. The two Relations methods expand multi-point objects into
 * their single-limit link relations. NamePrefix and IsDenyRepository are virtual so subclasses can
 * change the prefix or reject definitions.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Properties;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic;

/// <summary>
/// Класс реализует политику согласования объектов пространства адресов.
/// </summary>
/// <typeparam name="O">Объектный тип, реализующий интерфейс IObject.</typeparam>
/// <typeparam name="P">Свойства объекта пространства адресов, реализующий интерфейс IReadOnlyProperty.</typeparam>
/// <typeparam name="L">Связь объекта пространства адресов, реализующий интерфейс ILink.</typeparam>
public class DefaultSpaceLogicPolicy<O, P, L> : ISpaceLogicPolicy<O, P, L>
    where O : class, IObject
    where P : class, IReadOnlyProperty
    where L : class, ILink
{
    /// <summary>
    /// Добавлять ли дочерние объекты
    /// </summary>
    public bool AddSubObjects() => true;

    /// <summary>
    /// An iterator, so nothing is checked until the result is enumerated. A null owner yields
    /// nothing.
    /// </summary>
    public IEnumerable<IObjectRelation> AvailbleRelationsDevice(O owner)
    {
        if (owner != null)
        {
            foreach (IObjectRelation rel in owner.Definition.Relations)
            {
                if (IsSupportNewNodes(owner, rel))
                {
                    yield return rel;
                }
            }
        }
    }

    public bool CopyOPCIDforChangeType() => false;

    /// <summary>
    /// Форматирует номер объекта
    /// </summary>
    /// <param name="child">Дочерний объект</param>
    /// <param name="numberChild">Номер объекта</param>
    public string FormatNumber(IObjectDefinition child, int numberChild)
    {
        return string.Empty;
    }

    public bool IgnoreAdding(O parent, IObjectDefinition child, Relation relation) => false;

    [Obsolete("Выпилить, так как у нас только ПК ЗАРЯ")]
    public bool IsIsueLogic() => true;

    public bool IsSupportNewNodes(O parent, IObjectRelation rel)
    {
        // Order matters: a zero or negative limit, or a Source relation, is rejected before
        // anything else. An archive-tagged child is then accepted before the agent and deny
        // checks, so it bypasses them.
        if (rel.LimitCount <= 0 || rel.Type == Relation.Source) return false;

        IObjectDefinition child = rel.Object;

        if (child.CheckTag(TagID.ArchiveObject)) return true;

        if (child.IsAgent() || IsDenyRepository(child)) return false;

        // The comparison is by integer value because rel.Type is a Relation while Select belongs
        // to ConsRelation. Selection relations are decided entirely by
        // FnDictionary.IsAllowedSelectObject.
        if ((int)rel.Type == (int)ConsRelation.Select)
        {
            return FnDictionary.IsAllowedSelectObject(parent, rel.Object);
        }
        else if (child.Type == ObjectType.INFO)
        {
            // INFO children are allowed only when the parent's definition is not a logical type.
            return !parent.Definition.IsLogicalType();
        }

        bool isDevice = child.IsDevice();
        if (isDevice)
        {
            // A device is rejected under an agent whose definition already has a relation to that
            // device's definition. It is also rejected under a parent waiting for agents when no
            // agent definition exists for it.
            if (parent.Definition.IsAgent() && parent.Definition.FirstRelationByObjectDefinition(child) != null) return false;
            if (parent.IsObjectWaitingAgents() && child.DefinitionAgentForDevice(parent.Definition) == null) return false;
        }

        // Any child that reaches this point is accepted only if it is a binary receiver, a device
        // or a logical channel.
        return (child.CheckTag(TagID.BinaryReceiver) || isDevice || child.IsLogicalChannel());
    }

    /// <summary>
    /// Имя для нового объекта
    /// </summary>
    /// <param name="def">Словарь</param>
    /// <param name="number">Номер объекта в словаре</param>
    public string NameObject(IObjectDefinition def, int number)
    {
        // Gates and satellites numbered 0 get Resources.DefaultName. Any other number falls
        // through to the normal rules.
        if (def.Is(ObjectConsts.GATE) || def.Is(ObjectConsts.SATELLITE))
        {
            if (number == 0)
            {
                return Resources.DefaultName;
            }
        }

        string res;
        // Without a non-negative number, a non-zero width and a PrintOPCID property, the name is
        // just the prefix.
        if (number < 0 || def.SubType.OPCMinNumberWidth == 0 || def.GetProperty(PropertyType.PrintOPCID) == null)
        {
            res = NamePrefix(def);
        }
        else
        {
            // Example: mask "$(PrintName)-$(Num)", width 3 and number 7 give the format "{0:D3}"
            // and the result prefix + "-007". A placeholder that is absent from the mask is simply
            // not replaced.
            res = def.SubType.NameMask;

            res = res.Replace("$(PrintName)", NamePrefix(def));

            var NumFormat = "{0:D" + def.SubType.OPCMinNumberWidth.ToString() + "}";
            res = res.Replace("$(Num)", string.Format(NumFormat, number));
        }

        return res;
    }

    /// <summary>
    /// Имя для нового объекта
    /// </summary>
    /// <param name="parent">Родительский объект</param>
    /// <param name="def">Словарь</param>
    /// <param name="number">Номер объекта в словаре</param>
    public string NameObject(IObjectDefinition parent, IObjectDefinition def, int number)
    {
        // Types with PrintOPCID may drop the number when the parent's relation says so.
        if (def.GetProperty(PropertyType.PrintOPCID) != null)
        {
            return BaseNameObject(parent, def, number);
        }

        // Without PrintOPCID the parent is ignored, and the result is DefaultName for a gate or
        // satellite numbered 0, otherwise the prefix.
        return NameObject(def, number);
    }

    public virtual string NamePrefix(IObjectDefinition def) => def.DefaultInstanceName;

    /// <summary>
    /// A null parent or a missing relation counts as false, so the numbered name is used.
    /// </summary>
    private string BaseNameObject(IObjectDefinition? parent, IObjectDefinition def, int number) => (parent?.GetRelation(def)?.NoNumberInName ?? false) ? NamePrefix(def) : NameObject(def, number);

    public IEnumerable<IObjectRelation> RelationsForCreateAnalize(IEnumerable<IObjectRelation> srcRelations)
    {
        foreach (var rel in srcRelations)
        {
            // A multi-point object is replaced by its own link relations with a limit of exactly
            // 1. Every other relation passes through unchanged.
            if (rel.Object.CheckTag(TagID.MultiPointObject))
            {
                foreach (var r in rel.Object.Relations.Where(r => r.Type == Relation.Link && r.LimitCount == 1))
                {
                    yield return r;
                }
            }
            else
            {
                yield return rel;
            }
        }
    }

    public IEnumerable<IObjectRelation> RelationsForCreateSubobjects(IEnumerable<IObjectRelation> srcRelations)
    {
        // Unlike RelationsForCreateAnalize, this drops relations that are neither Parent nor
        // multi-point. The expanded link relations are not filtered again.
        foreach (var rel in srcRelations.Where(r => r.Type == Relation.Parent || r.Object.CheckTag(TagID.MultiPointObject)))
        {
            if (rel.Object.CheckTag(TagID.MultiPointObject))
            {
                foreach (var r in rel.Object.Relations.Where(r => r.Type == Relation.Link && r.LimitCount == 1))
                {
                    yield return r;
                }
            }
            else
            {
                yield return rel;
            }
        }
    }

    /// <summary>
    /// The default rejects nothing. An override excludes definitions from IsSupportNewNodes after
    /// the archive-tag check.
    /// </summary>
    protected virtual bool IsDenyRepository(IObjectDefinition definition) => false;
}
