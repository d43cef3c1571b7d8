/*
 * Tests command objects, definition lookup and command storage filters without a database.
 * TestDictionary puts definitions into the real SpaceDictionary's map in memory. The tests check
 * the argument list a command builds and the values it refuses. They find supported commands
 * either directly or through a MoreCommands group, and check the range and completion rules of the
 * filters.
 */
using IDbConnection = System.Data.IDbConnection;
using Valnevia.Commands;
using Valnevia.Commands.Storage;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Xunit;
using StorageFilter = Valnevia.Commands.Storage.CommandsFilter;

namespace Commands.Tests;

/// <summary>The real dictionary with its definitions set in memory instead of loaded from a database.</summary>
internal sealed class TestDictionary : SpaceDictionary
{
    /// <summary>
    /// Passes a null connection to the base, then replaces its definition map; two definitions with
    /// the same ID would make ToDictionary throw.
    /// </summary>
    public TestDictionary(params ObjectDefinition[] definitions) : base((IDbConnection)null)
        => _objectDefMap = definitions.ToDictionary(d => d.ID);

    /// <summary>
    /// The second argument falls back to the type's name when no name is given; the later name
    /// slots get the name as passed, null if none.
    /// </summary>
    public static ObjectDefinition Def(int id, ObjectType type, string name = null)
        => new(id, name ?? type.ToString(), type, null, new List<IPropertyDefinition>(), name, null, null, null, 0, name);

    public static void Link(ObjectDefinition from, ObjectDefinition to, Relation relation = Relation.Contains)
        => from.AddRelation(new ObjectRelation(0, from, to, relation, 0, 1));
}

public class CommandModelTests
{
    [Fact]
    public void Commands_check_and_build_their_arguments_and_find_their_definition()
    {
        var from = new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero);
        var cmd = new QueryByIntervalCommand(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), from, from.AddDays(1), IntervalType.Day, Phase.B);
        Assert.Equal(CommandType.QueryByInterval, cmd.Type);
        // Arguments come in the order begin, end, averaging interval and phase; the Day interval
        // is carried as 2 and the phase as its integer value.
        Assert.Equal(new object[] { from, from.AddDays(1), 2, (int)Phase.B }, cmd.Arguments.Select(a => a.Value));
        Assert.Equal(new[] { CommandArgumentType.Begin, CommandArgumentType.End, CommandArgumentType.AverInternal, CommandArgumentType.Phase }, cmd.Arguments.Select(a => a.ArgumentType));
        // An empty interval, with from equal to to, is refused, and the exception names the from
        // parameter.
        var ex = Assert.Throws<ArgumentException>(() => new QueryByIntervalCommand(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), from, from, IntervalType.Day, Phase.A));
        Assert.Equal("from", ex.ParamName);
        // Hour averaging is not supported by this command.
        Assert.Throws<NotSupportedException>(() => new QueryByIntervalCommand(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), from, from.AddDays(1), IntervalType.Hour, Phase.A));
        // A time zone of 13 is outside the accepted range.
        Assert.Throws<ArgumentOutOfRangeException>(() => new SetTimeZoneCommand(Guid.NewGuid(), Guid.NewGuid(), Guid.Empty, 13));

        var definition = TestDictionary.Def((int)CommandType.QueryByInterval, ObjectType.Command, "Опрос за интервал");
        var dictionary = new TestDictionary(definition);
        // The definition is found by using the command type's value as its ID; a type with no such
        // definition gives null.
        Assert.Same(definition, CommandType.QueryByInterval.GetCommandDefinition(dictionary));
        Assert.Null(CommandType.SetTimeZone.GetCommandDefinition(dictionary));
    }

    [Fact]
    public void A_definition_supports_commands_linked_directly_or_through_a_command_group()
    {
        var device = TestDictionary.Def(1000, ObjectType.Device);
        var group = TestDictionary.Def(1001, ObjectType.MoreCommands);
        var grouped = TestDictionary.Def((int)CommandType.QueryByInterval, ObjectType.Command);
        var direct = TestDictionary.Def((int)CommandType.SetTimeZone, ObjectType.Command);
        TestDictionary.Link(device, group);
        TestDictionary.Link(group, grouped);
        TestDictionary.Link(device, direct);
        // Commands reached through the group are listed along with the direct one, the grouped one
        // first.
        Assert.Equal(new[] { grouped, direct }, device.SupportedCommands());
        Assert.True(device.IsCommandSupport(CommandType.QueryByInterval));
        // A command type that is not linked at all is not supported.
        Assert.False(device.IsCommandSupport(CommandType.GetOscList));
    }

    [Fact]
    public void Storage_filters_pick_completion_and_refuse_a_reversed_range()
    {
        var from = DateTimeOffset.Now;
        Assert.Equal(CompletedFilter.NotCompletedOnly, StorageFilter.NotCompletedCommands(from).Completed);
        Assert.Equal(CompletedFilter.CompletedOnly, StorageFilter.CompletedCommands().Completed);
        var all = StorageFilter.AllCommands();
        // Without arguments, the filter takes commands of any completion state over the widest
        // possible time range.
        Assert.Equal((CompletedFilter.Any, DateTimeOffset.MinValue, DateTimeOffset.MaxValue), (all.Completed, all.From, all.To));
        // A range whose end is one second before its start is refused.
        Assert.Throws<ArgumentException>(() => StorageFilter.AllCommands(from, from.AddSeconds(-1)));

        var ids = new[] { Guid.NewGuid() };
        var last = ExecutionStatesFilter.LastStates(ids);
        Assert.True(last.Last);
        Assert.Equal(ids, last.CommandsIds);
        Assert.False(ExecutionStatesFilter.AllStates().Last);
        // The states filter refuses a reversed range even when it is reversed by a single tick.
        Assert.Throws<ArgumentException>(() => new ExecutionStatesFilter(from: from, to: from.AddTicks(-1)));
        // No state counts as both completed and not completed.
        Assert.Empty(ExecutionStatesFilter.CompletedStates.Intersect(ExecutionStatesFilter.NotCompletedStates));
        // A whitespace-only string argument is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => new AddOrUpdateExecutionPolicyArgs(Guid.NewGuid(), " ", 60, 3, 10, ExecutionPriority.Normal));
    }
}
