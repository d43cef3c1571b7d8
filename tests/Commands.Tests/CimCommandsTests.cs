/*
 * Checks how CIM commands are recognised and found. Definitions built with TestDictionary are
 * linked into a root, a device and its commands. They are then placed into an AddressSpace as
 * objects, so the same rules are tested on definitions and on live instances.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Xunit;
using CommandType = Valnevia.Commands.CommandType;

namespace Commands.Tests;

public class CimCommandsTests
{
    /// <summary>
    /// Builds a command definition whose ID is the command type and which inherits from the given
    /// discrete CIM definition; that inheritance is what marks it as a CIM command.
    /// </summary>
    private static ObjectDefinition Cim(CommandType type, ObjectDefinition discrete)
    {
        var d = TestDictionary.Def((int)type, ObjectType.Command);
        d.AddOriginalRelations(new ObjectRelation(0, d, discrete, Relation.Inherite, 0, 1));
        return d;
    }

    [Fact]
    public void Cim_commands_are_found_on_definitions_and_on_space_objects()
    {
        var discrete = TestDictionary.Def((int)ObjectConsts.Cim_Command_Discrete, ObjectType.Command);
        ObjectDefinition on = Cim(CommandType.CIM_TurnTuOn, discrete), off = Cim(CommandType.CIM_TurnTuOff, discrete);
        var query = TestDictionary.Def((int)CommandType.QueryByInterval, ObjectType.Command);
        var root = TestDictionary.Def((int)ObjectConsts.PhysicRoot, ObjectType.Root);
        var output = TestDictionary.Def(1000, ObjectType.Device);
        foreach (var (from, to) in new[] { (root, output), (output, on), (output, off), (output, query) })
            TestDictionary.Link(from, to);
        // on and off also point back to the device through LinkObject relations.
        TestDictionary.Link(on, output, Relation.LinkObject);
        TestDictionary.Link(off, output, Relation.LinkObject);

        Assert.True(on.IsCimCommand());
        Assert.False(query.IsCimCommand());
        // Of the three commands the device contains, only the two CIM ones are listed, in the
        // order they were linked.
        Assert.Equal(new[] { on, off }, output.SupportedCimCommands());
        Assert.True(output.IsCimCommandSupport(CommandType.CIM_TurnTuOff));
        Assert.False(output.IsCimCommandSupport(CommandType.QueryByInterval));

        var space = new AddressSpace(new AddressSpaceStorageStub(), new TestDictionary(discrete, on, off, query, root, output), NullLogger<AddressSpace>.Instance);
        var device = space.AddObject(space.AddObject(null, root), output);
        // True while neither the on nor the off instance is linked to the device.
        Assert.True(device.IsSameOutputForOnAndOff());
        var onObject = space.AddObject(device, on);
        space.AddObject(device, query);
        Assert.Same(onObject, device.GetCimCommandInstance(CommandType.CIM_TurnTuOn));
        Assert.Null(device.GetCimCommandInstance(CommandType.QueryByInterval));
        // off has no instance under the device yet, so nothing is found for it.
        Assert.Null(device.GetCimCommandInstance(CommandType.CIM_TurnTuOff));

        var now = DateTimeOffset.UtcNow;
        space.Link((onObject, device, 1d, now, DateTimeOffset.MaxValue));
        // Linking only the on instance to the device makes the outputs differ; linking off as well
        // makes them match again.
        Assert.False(device.IsSameOutputForOnAndOff());
        space.Link((space.AddObject(device, off), device, 1d, now, DateTimeOffset.MaxValue));
        Assert.True(device.IsSameOutputForOnAndOff());
        // Called on a null object, the check returns false rather than throwing.
        Assert.False(((IReadOnlyObject)null).IsSameOutputForOnAndOff());
    }
}
