/*
 * Extension helpers that recognise CIM command definitions and match them to CommandType values by
 * comparing a definition's ID with the enum's integer value. A definition's supported commands
 * come from its relations, a space object's command instances from its children, and an output's
 * commands from the objects linked into it.
 */
using System.Collections.Generic;
using System.Linq;

using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Space.Dictionary;

namespace Valnevia.Commands;

public static class CimCommandsExtensions
{
    public static CommandType GetCimCommandMatchedPhysCommand(this IObjectDefinition cimCommand)
    {
        return CommandType.MDCommand_Light_TurnOn;
    }

    public static bool IsCimCommandSupport(this IObjectDefinition objectDefinition, CommandType commandType)
    {
        // Support means that at least one related CIM command definition has an ID equal to the
        // command type's integer value.
        return objectDefinition.SupportedCimCommands().Any(d => d.IsCimCommand() && d.ID == (int)commandType);
    }

    public static bool IsCimCommand(this IObjectDefinition definition)
    {
        // A definition counts as a CIM command when it inherits from Cim_Command_Discrete.
        return definition.IsInheritedFrom(ObjectConsts.Cim_Command_Discrete);
    }

    public static IEnumerable<IObjectDefinition> SupportedCimCommands(this IObjectDefinition objectDefinition)
    {
        // Reads the target of each relation and keeps only the CIM commands, yielding them lazily.
        foreach (var d in objectDefinition.Relations.Select(r => r.Object).Where(o => o.IsCimCommand()))
        {
            yield return d;
        }
    }

    /// <summary>
    /// 获取CimCommand的实例，CimCommand的实例类型只能为SpaceObject，只有状态树的叶子节点类型属于IReadOnlyObject，所以此处仅指定SpaceObject
    /// </summary>
    public static SpaceObject? GetCimCommandInstance(this SpaceObject owner, CommandType commandType)
    {
        // Takes only the first child whose ID matches; if that child is not a CIM command, null is
        // returned.
        var instance = owner.Children<SpaceObject>(c => c.Definition.ID == (int)commandType).FirstOrDefault();
        if (instance is null)
        {
            return null;
        }

        if (!instance.Definition.IsCimCommand())
        {
            return null;
        }

        return instance;
    }

    public static bool IsSameOutputForOnAndOff(this IReadOnlyObject tuOutput)
    {
        if (tuOutput is null)
        {
            return false;
        }

        if (tuOutput.IsAgent())
        {
            // An agent is replaced by its device, whose incoming links carry the commands.
            tuOutput = tuOutput.GetDevice<IReadOnlyObject>();
        }
        if (tuOutput is null)
        {
            return false;
        }

        var supportedCommands = tuOutput.IncomingLinks().Select(l => l.From)
            .Where(o => o.Definition.IsCimCommand())
            .Select(o => o.Definition.ID)
            .Cast<CommandType>()
            .ToList();

        if (supportedCommands.Count == 0)
        {
            // An output with no linked CIM commands counts as having the same output for on and
            // off.
            return true;
        }

        // A complete pair is required: for example, CIM_TurnTuOn without CIM_TurnTuOff gives
        // false.
        return (supportedCommands.Contains(CommandType.CIM_TurnTuOff) && supportedCommands.Contains(CommandType.CIM_TurnTuOn)) ||
            (supportedCommands.Contains(CommandType.MDCommand_Cim_Close) && supportedCommands.Contains(CommandType.MDCommand_Cim_Open));
    }
}
