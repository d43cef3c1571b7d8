/*
 * Shared fixtures and tests for command execution. The dictionary is built once from SQL scripts
 * in a temporary SQLite file, and an address space holds a root, a direct TCP/IP channel and a
 * device agent that commands target. ScriptedCommandManager plays the device: each pushed command
 * goes to Executing and then gets a scripted answer. ExecutorService.Run is tested for retries,
 * time limits and queue priority. ExecutionEnvironment is tested for storing states, restoring
 * after a restart and failed writes, along with the policy store, the command factory and the
 * batching CIM proxy.
 */
using System.Diagnostics;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Commands.CommandsService;
using Valnevia.Commands.Storage;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Commands.CIM;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.CommandStorage;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using Xunit;
using CommandType = Valnevia.Commands.CommandType;
using CommandArgument = Valnevia.Commands.CommandArgument;
using DbUtils = Valnevia.Services.Space.DbUtils;
using StorageFilter = Valnevia.Commands.Storage.CommandsFilter;

namespace Commands.Tests;

/// <summary>The shipped dictionary with its command definitions, a space with a device agent, a command store.</summary>
internal static class CommandsFixture
{
    /// <summary>
    /// Lazy runs the scripts and loads the dictionary once per test process, and every test shares
    /// that one dictionary. Lazy's default mode is thread-safe, which matters because tests may run
    /// in parallel.
    /// </summary>
    private static readonly Lazy<SpaceDictionary> SharedDictionary = new(() =>
    {
        var path = TempDb();
        // With Pooling=False, disposing the connection closes the file instead of keeping it in a
        // pool, so the dictionary's own connection below opens a database that is fully written.
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // Both scripts run as one batch, with the command definitions after the base
            // dictionary.
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql"))
                + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "commands-dictionary.sql"));
            command.ExecuteNonQuery();
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
        dictionary.Load();
        return dictionary;
    });

    public static SpaceDictionary Dictionary => SharedDictionary.Value;

    /// <summary>
    /// Each call gives a new file name, so no two stores or dictionaries share a database.
    /// </summary>
    public static string TempDb() => Path.Combine(Path.GetTempPath(), $"commands-{Guid.NewGuid():N}.db");

    public static (AddressSpace space, SpaceObject agent) SpaceWithAgent()
    {
        var space = new AddressSpace(new AddressSpaceStorageStub(), Dictionary, NullLogger<AddressSpace>.Instance);
        // AddObject takes a parent and a definition, and a null parent makes the root. This builds
        // root → channel → agent and returns the agent. Tests target commands by the agent's
        // GlobalId and expect its local Id on the commands that are pushed.
        var channel = space.AddObject(space.AddObject(null, Dictionary.GetObjectByID((int)ObjectConsts.CommunicationRoot)), Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp));
        return (space, space.AddObject(channel, Dictionary.GetObjectByID((int)ObjectConsts.SpodesDeviceAgent)));
    }

    /// <summary>A command store created from the embedded script in a new SQLite file.</summary>
    public static DbCommandsStore Store()
    {
        var connectionString = $"Data Source={TempDb()};Pooling=False";
        // The storage context creates the schema first, and only then is the store opened over the
        // same connection string.
        using (var context = new DbCommandStorage(DbCommandStorage.SQLiteProvider, connectionString, NullLogger.Instance).OpenStorageContext())
            context.CreateStorage();
        return new DbCommandsStore(DbCommandStorage.SQLiteProvider, connectionString);
    }

    public static GenericCommand Query(Guid policyId, Guid targetId, Guid queueId)
    {
        var from = DateTimeOffset.UtcNow.AddDays(-1);
        // The query has exactly three arguments (begin, end one hour later, phase 2). The
        // stored-command test counts these three.
        return new GenericCommand(Guid.NewGuid(), policyId, targetId, queueId, CommandType.QueryByInterval,
            new CommandArgument(CommandArgumentType.Begin, from), new CommandArgument(CommandArgumentType.End, from.AddHours(1)), new CommandArgument(CommandArgumentType.Phase, 2));
    }

    /// <summary>
    /// WhenAny never rethrows, so this only checks that the task finished within the limit. Callers
    /// check any fault of the task afterwards.
    /// </summary>
    public static async Task Within(Task task, int seconds = 20)
        => Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(seconds))));
}

/// <summary>
/// Device side of the tests (the sandbox manager stands there in the program): every pushed
/// command goes to Executing and is answered after a delay with the next scripted result;
/// Executing as an answer means no answer. A cancel answers Canceled.
/// </summary>
internal sealed class ScriptedCommandManager : CommandManagerBase
{
    /// <summary>
    /// Answers are taken in order, and the last one repeats forever.
    /// </summary>
    private readonly Queue<CommandResult> _answers;
    public readonly List<IObjectCommand> Pushed = new();
    public readonly List<int> Cancelled = new();
    public int DelayMs = 50;

    public ScriptedCommandManager(params CommandResult[] answers) : base(NullLogger.Instance) => _answers = new(answers);

    public override bool PushCommand(IObjectCommand command)
    {
        base.PushCommand(command);
        CommandResult answer;
        lock (Pushed)
        {
            Pushed.Add(command);
            // Dequeue only while more than one answer is left, then Peek. For example, (Error,
            // Error, Success) gives Error, Error, Success, Success, and so on.
            answer = _answers.Count > 1 ? _answers.Dequeue() : _answers.Peek();
        }
        // Every pushed command is reported as Executing at progress 0.5 before any answer.
        command.SetState(0.5, "", CommandResult.Executing);
        if (answer != CommandResult.Executing)
            _ = Task.Delay(DelayMs).ContinueWith(_ => Answer(command, answer));
        return true;
    }

    private static void Answer(IObjectCommand command, CommandResult result)
    {
        command.SetState(1, result.ToString(), result);
        // Complete comes after the final state. It is what lets code awaiting the command
        // continue, as the factory test shows.
        command.Complete();
    }

    public override void CancelCommand(int id)
    {
        lock (Pushed) Cancelled.Add(id);
        // The command pushed last with this id is answered Canceled. Last throws if the id was
        // never pushed.
        Answer(Pushed.Last(c => c.Id == id), CommandResult.Canceled);
    }

    public override bool CanExecute(IObjectCommand command) => true;

    /// <summary>
    /// The user and type filters are ignored, and every pushed command is returned.
    /// </summary>
    public override IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types) => Pushed;
}

/// <summary>Writes through to a store, but its state (when asked) and completion writes fail through the returned task, as an asynchronous store reports a failure.</summary>
internal sealed class FailingWritesStore(DbCommandsStore store, bool failStates) : ICommandsWriter
{
    /// <summary>
    /// Adding commands writes through, so the command rows exist and only the later writes fail.
    /// </summary>
    public Task AddCommandsAsync(IEnumerable<AddCommandArgs> args, CancellationToken cancellation = default) => store.AddCommandsAsync(args, cancellation);
    public Task AddCommandsStatesAsync(IEnumerable<AddExecutionStateArgs> args, CancellationToken cancellation = default) => failStates ? Task.FromException(new IOException("disk full")) : store.AddCommandsStatesAsync(args, cancellation);
    /// <summary>
    /// The completion write always fails, and it fails through a faulted task rather than by
    /// throwing at once.
    /// </summary>
    public Task CompleteCommandsAsync(IEnumerable<Guid> commandIds, CancellationToken cancellation = default) => Task.FromException(new IOException("disk full"));
    public Task AddOrUpdateExecutionPoliciesAsync(AddOrUpdateExecutionPolicyArgs[] args, CancellationToken cancellation = default) => store.AddOrUpdateExecutionPoliciesAsync(args, cancellation);
    public Task DeleteExecutionPoliciesAsync(Guid[] ids, CancellationToken cancellation = default) => store.DeleteExecutionPoliciesAsync(ids, cancellation);
}

public class ExecutionTests
{
    [Fact]
    public async Task Run_retries_after_the_delay_until_success_within_the_try_count()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var manager = new ScriptedCommandManager(CommandResult.Error, CommandResult.Error, CommandResult.Success);
        var resolver = new CommandStateResolver(Guid.NewGuid());
        var watch = Stopwatch.StartNew();

        // CommandPolicy takes (maximum duration in seconds, tries, delay between tries in seconds,
        // priority). Here the limits are 30 s, 3 tries and 1 s.
        await new ExecutorService(space, manager).Run(CommandsFixture.Query(Guid.Empty, agent.GlobalId, Guid.NewGuid()), new CommandPolicy(30, 3, 1, ExecutionPriority.Normal), resolver, CancellationToken.None);

        // Two failed tries, each followed by the 1 s delay, take at least 2 s before the third try
        // succeeds.
        Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(2));
        Assert.Equal(3, manager.Pushed.Count);
        Assert.True(resolver.IsCompleted);
        Assert.Equal(CommandResult.Success, resolver.GetState().State);
        var pushed = manager.Pushed[0];
        // The pushed command carries the agent's local Id, while the query named its GlobalId,
        // along with the phase argument 2.
        Assert.Equal((agent.Id, CommandType.QueryByInterval, 2), (pushed.ObjectId, pushed.Type, pushed.CommandData.Get((int)CommandArgumentType.Phase, 0)));
    }

    [Fact]
    public async Task Run_fails_with_the_command_error_once_the_tries_are_spent()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var manager = new ScriptedCommandManager(CommandResult.Error);
        var resolver = new CommandStateResolver(Guid.NewGuid());

        // With two tries, both answered Error, Run throws CommandException and the resolver's last
        // state is Error.
        await Assert.ThrowsAsync<CommandException>(() => new ExecutorService(space, manager).Run(CommandsFixture.Query(Guid.Empty, agent.GlobalId, Guid.NewGuid()), new CommandPolicy(30, 2, 0, ExecutionPriority.Normal), resolver, CancellationToken.None));
        Assert.Equal(2, manager.Pushed.Count);
        Assert.Equal(CommandResult.Error, resolver.GetState().State);

        // A target GlobalId that is not in the space is rejected with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => new ExecutorService(space, manager).Run(CommandsFixture.Query(Guid.Empty, Guid.NewGuid(), Guid.NewGuid()), CommandPolicy.Default, new CommandStateResolver(Guid.NewGuid()), CancellationToken.None));
    }

    [Fact]
    public async Task Run_cancels_the_command_and_times_out_at_the_maximum_duration()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var manager = new ScriptedCommandManager(CommandResult.Executing);
        var resolver = new CommandStateResolver(Guid.NewGuid());

        // The manager never answers and the limit is 1 s, so the 3 tries never come into play.
        var run = new ExecutorService(space, manager).Run(CommandsFixture.Query(Guid.Empty, agent.GlobalId, Guid.NewGuid()), new CommandPolicy(1, 3, 0, ExecutionPriority.Normal), resolver, CancellationToken.None);
        await CommandsFixture.Within(Task.WhenAny(run));

        await Assert.ThrowsAsync<TimeoutException>(() => run);
        // The time limit cancels the one pushed command, and no second try is pushed.
        Assert.Equal(new[] { manager.Pushed[0].Id }, manager.Cancelled);
        Assert.Equal(CommandResult.Error, resolver.GetState().State);
    }

    [Fact]
    public async Task A_command_waiting_for_its_queue_times_out_at_its_maximum_duration()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var executor = new ExecutorService(space, new ScriptedCommandManager(CommandResult.Executing));
        var queue = Guid.NewGuid();
        using var stop = new CancellationTokenSource();
        // This command holds the queue for up to 60 s and is never answered, until the stop token
        // cancels it at the end.
        var holder = executor.Run(CommandsFixture.Query(Guid.Empty, agent.GlobalId, queue), new CommandPolicy(60, 1, 0, ExecutionPriority.Normal), new CommandStateResolver(Guid.NewGuid()), stop.Token);
        var resolver = new CommandStateResolver(Guid.NewGuid());
        // The second command has the same queue and a 1 s limit, so it times out while still
        // waiting for the slot.
        var waiting = executor.Run(CommandsFixture.Query(Guid.Empty, agent.GlobalId, queue), new CommandPolicy(1, 1, 0, ExecutionPriority.Normal), resolver, CancellationToken.None);

        await CommandsFixture.Within(Task.WhenAny(waiting), 10);
        await Assert.ThrowsAsync<TimeoutException>(() => waiting);
        Assert.Equal(CommandResult.Error, resolver.GetState().State);
        stop.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => holder);
    }

    [Fact]
    public async Task Commands_of_one_queue_take_its_slot_by_priority()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        // The 300 ms answer delay keeps the first command in the slot while the other two arrive.
        var manager = new ScriptedCommandManager(CommandResult.Success) { DelayMs = 300 };
        var executor = new ExecutorService(space, manager);
        var queue = Guid.NewGuid();
        GenericCommand first = CommandsFixture.Query(Guid.Empty, agent.GlobalId, queue), low = CommandsFixture.Query(Guid.Empty, agent.GlobalId, queue), high = CommandsFixture.Query(Guid.Empty, agent.GlobalId, queue);
        var order = new List<Guid>();
        Task Run(GenericCommand c, ExecutionPriority p)
        {
            var resolver = new CommandStateResolver(c.Id);
            // The order is recorded when a command reaches Executing, meaning when it took the
            // slot.
            resolver.OnStateChanged = (_, s) => { if (s.State == CommandResult.Executing) lock (order) order.Add(s.CommandId); };
            return executor.Run(c, new CommandPolicy(30, 1, 0, p), resolver, CancellationToken.None);
        }

        var running = Run(first, ExecutionPriority.Normal);
        // The 100 ms pause makes sure the first command has the slot before the low and high
        // commands are queued.
        await Task.Delay(100);
        var tasks = new[] { running, Run(low, ExecutionPriority.Idle), Run(high, ExecutionPriority.High) };
        await CommandsFixture.Within(Task.WhenAll(tasks));

        // High runs before Idle even though the Idle command was queued first.
        Assert.Equal(new[] { first.Id, high.Id, low.Id }, order);
    }

    [Fact]
    public async Task The_environment_stores_a_started_command_with_its_states_and_restores_unfinished_ones()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var store = CommandsFixture.Store();
        var policies = new ExecutionPoliciesManager(store, store);
        // This policy allows 1 minute, 2 tries and no delay, at High priority.
        var policy = new ExecutionPolicy(Guid.NewGuid(), "Опрос", TimeSpan.FromMinutes(1), 2, TimeSpan.Zero, ExecutionPriority.High);
        await policies.AddOrUpdatePoliciesAsync(new[] { policy });
        var manager = new ScriptedCommandManager(CommandResult.Success);
        var environment = new ExecutionEnvironment(new ExecutorService(space, manager), store, store);

        var command = CommandsFixture.Query(policy.Id, agent.GlobalId, Guid.NewGuid());
        var packet = await environment.StartAsync(command);
        await CommandsFixture.Within(packet.ExecutingTask);
        // Starting a command id that is already known is rejected.
        await Assert.ThrowsAsync<ArgumentException>(() => environment.StartAsync(command));

        var stored = Assert.Single(store.GetCommands(StorageFilter.CompletedCommands(), true));
        // The stored record keeps the command id, the policy, the type and the three query
        // arguments.
        Assert.Equal((command.Id, policy.Id, CommandType.QueryByInterval, 3), (stored.CommandId, stored.ExecutionPolicyId, stored.Type, stored.Arguments.Count));
        var states = new List<IExecutionStateRecord>();
        await foreach (var s in store.GetExecutionStatesAsync(ExecutionStatesFilter.AllStates(new[] { command.Id }))) states.Add(s);
        // The state history starts with Run and ends with Success.
        Assert.Equal(CommandResultEx.Run, states.First().State);
        Assert.Equal(CommandResultEx.Success, states.Last().State);

        // a restart restores the finished command with its last state, resumes an unfinished one with its
        // remaining try and times out one with all tries spent
        Guid resumed = Guid.NewGuid(), spent = Guid.NewGuid();
        foreach (var id in new[] { resumed, spent })
            await store.AddCommandsAsync(new[] { new AddCommandArgs(id, id, Guid.NewGuid(), CommandType.QueryByInterval, agent.GlobalId, DateTimeOffset.Now, Guid.Empty, policy.Id) });
        // The resumed command has one Run state and the spent command has two. With a policy of 2
        // tries, resumed has one try left and spent has none.
        await store.AddCommandsStatesAsync(new[] { resumed, spent, spent }.Select(id => new AddExecutionStateArgs(id, DateTimeOffset.Now, CommandResultEx.Run, CommandStateReason.None)));
        var restored = new ExecutionEnvironment(new ExecutorService(space, manager), store, store);
        // The new environment reads every command back from the same store and runs again only
        // those that are unfinished.
        await restored.RestoreCommandsAsync();

        var envs = restored.GetEnvironments();
        Assert.Equal(new[] { command.Id, resumed, spent }.OrderBy(g => g), envs.Select(e => e.Id).OrderBy(g => g));
        await CommandsFixture.Within(Task.WhenAll(envs.Select(e => e.ExecutingTask)));
        Assert.Equal(CommandResult.Success, envs.Single(e => e.Id == command.Id).StateResolvers[0].GetState().State);
        Assert.Equal(CommandResult.Timeout, envs.Single(e => e.Id == spent).StateResolvers[0].GetState().State);
        Assert.Equal(CommandResult.Success, envs.Single(e => e.Id == resumed).StateResolvers[0].GetState().State);
        // Two pushes in total: the original run and the resumed command's last try. The spent
        // command is never pushed.
        Assert.Equal(2, manager.Pushed.Count);
    }

    [Fact]
    public async Task A_failed_state_or_completion_write_fails_the_packet()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        foreach (var failStates in new[] { true, false })
        {
            var store = CommandsFixture.Store();
            // Reads go to the real store and writes go to the failing writer. The first pass fails
            // the state writes, and the second fails only the completion write.
            var environment = new ExecutionEnvironment(new ExecutorService(space, new ScriptedCommandManager(CommandResult.Success)), store, new FailingWritesStore(store, failStates));
            var packet = await environment.StartAsync(CommandsFixture.Query(Guid.Empty, agent.GlobalId, Guid.NewGuid()));
            await CommandsFixture.Within(Task.WhenAny(packet.ExecutingTask));
            // In both passes the store error surfaces as the packet's IOException.
            await Assert.ThrowsAsync<IOException>(() => packet.ExecutingTask);
        }
    }

    [Fact]
    public async Task A_finished_command_with_a_single_stored_state_is_restored_with_that_state()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var store = CommandsFixture.Store();
        var id = Guid.NewGuid();
        await store.AddCommandsAsync(new[] { new AddCommandArgs(id, id, Guid.NewGuid(), CommandType.QueryByInterval, agent.GlobalId, DateTimeOffset.Now, Guid.Empty, Guid.Empty) });
        // The cast stores a plain CommandResult as the extended state type.
        await store.AddCommandsStatesAsync(new[] { new AddExecutionStateArgs(id, DateTimeOffset.Now, (CommandResultEx)CommandResult.Error, CommandStateReason.None) });
        await store.CompleteCommandsAsync(new[] { id });

        var restored = new ExecutionEnvironment(new ExecutorService(space, new ScriptedCommandManager(CommandResult.Success)), store, store);
        await restored.RestoreCommandsAsync();

        // A completed command is restored with its single stored state, Error, and is not run
        // again.
        Assert.Equal(CommandResult.Error, Assert.Single(restored.GetEnvironments()).StateResolvers[0].GetState().State);
    }

    [Fact]
    public async Task Policies_are_created_read_updated_and_deleted()
    {
        var store = CommandsFixture.Store();
        var manager = new ExecutionPoliciesManager(store, store);
        ExecutionPolicy a = new(Guid.NewGuid(), "A", TimeSpan.FromSeconds(90), 3, TimeSpan.FromSeconds(5), ExecutionPriority.Normal), b = new(Guid.NewGuid(), "B", TimeSpan.FromSeconds(30), 1, TimeSpan.Zero, ExecutionPriority.Idle);
        await manager.AddOrUpdatePoliciesAsync(new[] { a, b });
        // The same id with changed fields updates policy a rather than adding a new one. The
        // comparison below relies on record equality.
        await manager.AddOrUpdatePoliciesAsync(new[] { a with { Name = "A2", MaxTryCount = 5 } });

        var all = new List<ExecutionPolicy>();
        await foreach (var p in manager.GetPoliciesAsync()) all.Add(p);
        Assert.Equal(new[] { a with { Name = "A2", MaxTryCount = 5 }, b }.OrderBy(p => p.Name), all.OrderBy(p => p.Name));

        await manager.DeletePoliciesAsync(new[] { a.Id });
        var left = new List<ExecutionPolicy>();
        // After deleting a, asking for both ids returns only b.
        await foreach (var p in manager.GetPoliciesByIdsAsync(new[] { a.Id, b.Id })) left.Add(p);
        Assert.Equal(new[] { b }, left);
    }
}

public class CommandManagerTests
{
    [Fact]
    public async Task Factory_builds_an_awaitable_command_from_the_dictionary_definition()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        // The command is built from the dictionary with phase 3, and its result starts as Unkown.
        var command = (ObjectCommand)ObjectCommandFactory.CreateEx(space, agent.Id, agent.Definition.ID, CommandType.QueryByInterval, new[] { ((int)CommandArgumentType.Phase, (object)3) });
        Assert.Equal(CommandResult.Unkown, command.Result);
        Assert.Equal(3, command.CommandData.Get((int)CommandArgumentType.Phase, 0));
        // TrySet refuses FileName, which this command's data does not accept.
        Assert.False(command.CommandData.TrySet((int)CommandArgumentType.FileName, "x"));

        // Awaiting the command ends only after Complete, not after the final state alone.
        var waiting = Task.Run(async () => await command);
        command.SetState(0.5, "", CommandResult.Executing);
        command.SetState(1, "", CommandResult.Success);
        command.Complete();
        await CommandsFixture.Within(waiting);

        // A type that the channel's definition lacks gives a command already finished as
        // NotSupport at progress 1, not an exception.
        var unsupported = ObjectCommandFactory.Create(space.Dictionary, agent.Id, (int)ObjectConsts.ConnectDirectTcpIp, CommandType.QueryByInterval);
        Assert.Equal((CommandResult.NotSupport, 1.0), (unsupported.Result, unsupported.Progress));
        // A negative object id cannot be resolved, so the factory throws.
        Assert.ThrowsAny<Exception>(() => ObjectCommandFactory.CreateEx(space, -5, 0, CommandType.QueryByInterval, null));
    }

    [Fact]
    public async Task The_manager_batches_state_and_completed_events_and_the_cim_proxy_rewrites_them()
    {
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        var inner = new ScriptedCommandManager(CommandResult.Success) { DelayMs = 10 };
        using var proxy = new CimCommandManagerProxy(space, inner);
        var completed = new List<ObjectCommandState>();
        int stateEvents = 0, stateCount = 0;
        proxy.CommandsCompleted += (_, e) => { lock (completed) completed.AddRange(e.Commands); };
        proxy.CommandsStateChanged += (_, e) => { Interlocked.Increment(ref stateEvents); Interlocked.Add(ref stateCount, e.Commands.Length); };

        var plain = ObjectCommandFactory.Create(space.Dictionary, agent.Id, agent.Definition.ID, CommandType.QueryByInterval);
        // The CIM command wraps an ordinary query. The proxy is expected to report it under object
        // 4242 and type CIM_TurnTuOn.
        var cim = new CimObjectCommand(4242, CommandType.CIM_TurnTuOn, ObjectCommandFactory.Create(space.Dictionary, agent.Id, agent.Definition.ID, CommandType.QueryByInterval));
        var many = Enumerable.Range(0, 50).Select(_ => ObjectCommandFactory.Create(space.Dictionary, agent.Id, agent.Definition.ID, CommandType.QueryByInterval)).ToList();
        foreach (var c in many.Prepend(cim).Prepend(plain))
            Assert.True(proxy.PushCommand(c));

        // The loop polls for up to 20 s until all 52 commands (plain, CIM and 50 more) have
        // completed.
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while (completed.Count < 52 && DateTime.UtcNow < deadline) await Task.Delay(20);

        Assert.Equal(52, completed.Count);
        // Each command goes through two states, Executing and Success, so 52 × 2 = 104. Fewer
        // events than states means the events were batched.
        Assert.Equal(104, stateCount);
        Assert.True(stateEvents < stateCount);
        var rewritten = completed.Single(s => s.Command == cim);
        Assert.Equal((4242, CommandType.CIM_TurnTuOn), (rewritten.ObjectId, rewritten.Type));
        Assert.Equal((agent.Id, CommandType.QueryByInterval), (completed.Single(s => s.Command == plain).ObjectId, completed.Single(s => s.Command == plain).Type));
    }
}
