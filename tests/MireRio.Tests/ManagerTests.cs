/*
 * Runs the sandbox connections manager end to end. Each test instance builds a SQLite dictionary
 * from two SQL scripts, then an address space on a temporary LiteStorage with one TCP/IP channel
 * under the communication root. It then starts the manager, whose factory launches separate
 * sandbox processes from StandInDir. Tests change the space, push commands or kill a process, and
 * observe the outcome through manager events, the space, the journal or the sandbox logs collected
 * under _logs. Since xUnit makes a new instance per test, tests share only the static port counter
 * and the process working directory.
 */
using System.Collections.Concurrent;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using MireRio.Manager.ConnectionsManagement;
using MireRio.Manager.Events;
using MireRio.Manager.SpaceManager.ConnectionsManagement;
using MireRio.SyncedPluginsSpace;
using Valnevia.Commands;
using Valnevia.Commands.CommandsService;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Journal;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.Space;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Dictionary;
using Xunit;
using DbUtils = Valnevia.Services.Space.DbUtils;
using PropertyDefinition = Valnevia.Services.CommandManager.Objects.PropertyDefinition;

namespace MireRio.Tests;

/// <summary>
/// The manager as a caller composes it, over a space with the shipped dictionary: a TCP/IP channel
/// under the communication root, the stand-in started by the manager through start_server.sh.
/// </summary>
public sealed class ManagerTests : IDisposable
{
    /// <summary>
    /// Five levels up from the test output folder is the repository root. The configuration folder
    /// name is taken from the test build, so for a BaseDirectory ending in bin/Debug/net8.0 the
    /// sandbox binaries are looked for under the sandbox project's bin/Debug/net8.0.
    /// </summary>
    private static readonly string StandInDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "../../../../../stubs/SandboxStandIn/bin", new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net8.0"));
    /// <summary>
    /// The process id spreads separate test runs over 22000 to 26999. Within one run, each manager
    /// moves the base by 20 with Interlocked.Add, so instances built in parallel get different
    /// values.
    /// </summary>
    private static int _nextPort = 22000 + Environment.ProcessId % 5000;

    private readonly AddressSpace _space;
    private readonly SpaceObject _channel;
    private readonly SandboxConnectionsManager _manager;
    private readonly string _logs = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Collects what the manager writes to the journal. Only the restart test reads it.
    /// </summary>
    private readonly Journal _journal = new();

    /// <summary> The journal the service hands the manager. </summary>
    private sealed class Journal : IJournalWriter
    {
        public readonly ConcurrentQueue<PutRecord> Records = new();
        /// <summary>
        /// Completes synchronously. The ConcurrentQueue lets the manager enqueue records while a
        /// test reads them.
        /// </summary>
        public Task WriteRecordsAsync(IEnumerable<PutRecord> records, CancellationToken cancellation = default)
        {
            foreach (var record in records)
                Records.Enqueue(record);
            return Task.CompletedTask;
        }
    }

    public ManagerTests()
    {
        var dicPath = Path.Combine(Path.GetTempPath(), $"mirerio-dic-{Guid.NewGuid():N}.db");
        // Pooling is off so that disposing this connection really closes the file before
        // SpaceDictionary opens it through its own connection.
        using (var connection = new SqliteConnection($"Data Source={dicPath};Pooling=False"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // The two scripts are concatenated and run as one batch, with dictionary.sql first.
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql"))
                + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "commands-dictionary.sql"));
            command.ExecuteNonQuery();
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(dicPath)));
        dictionary.Load();
        _space = new AddressSpace(new LiteStorage(Path.Combine(Path.GetTempPath(), $"mirerio-{Guid.NewGuid():N}.db"), NullLogger.Instance),
            dictionary, NullLogger<AddressSpace>.Instance);
        // The manager is given the same root id below, which is why RunAsync finds this channel
        // and creates it in a sandbox.
        var root = _space.AddObject(null, dictionary.GetObjectByID((int)ObjectConsts.CommunicationRoot));
        _channel = _space.AddObject(root, dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp));

        // The manager runs ./start_server.sh from the current directory, as the service does from its own.
        Directory.SetCurrentDirectory(StandInDir);
        // The logs folder and journal passed here are the ones the tests later inspect.
        var factory = new IceSandboxConnectionsFactory(Interlocked.Add(ref _nextPort, 20), 20, "/tmp/plugins", _logs, NullLogger.Instance, _journal);
        _manager = new SandboxConnectionsManager(_space, ObjectConsts.CommunicationRoot, factory, 2, NullLogger.Instance, true);
        // The constructor blocks until RunAsync completes, for at most 60 s. If that limit passes,
        // WaitAsync throws a TimeoutException and setup fails, though RunAsync itself is not
        // cancelled.
        _manager.RunAsync(CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(60)).GetAwaiter().GetResult();
    }

    public void Dispose() => _manager.Dispose();

    /// <summary>
    /// Reads every .log file under _logs, in any subfolder, into one string. Tests also pass it as
    /// the failure message.
    /// </summary>
    private string SandboxLog() => string.Join("\n", Directory.GetFiles(_logs, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));

    /// <summary>
    /// Polls every 50 ms until the condition holds or the deadline passes, then evaluates it once
    /// more, so a change that lands at the deadline still counts. With the default 15 s that is
    /// about 300 polls.
    /// </summary>
    private static bool WaitFor(Func<bool> condition, int seconds = 15)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition() && DateTime.UtcNow < until)
            Thread.Sleep(50);
        return condition();
    }

    [Fact]
    public void RunAsyncStartsOneSandboxAndCreatesTheChannelInIt()
    {
        // There is exactly one sandbox for the one channel in the space.
        Assert.Single(_manager.SandboxConnections);
        Assert.True(_manager.IsCreatedInSandbox(_channel.Id));
    }

    [Fact]
    public void SpacePropertyChangeReachesTheSandbox()
    {
        // No command is involved: updating the property in the space alone must carry the new
        // value into the sandbox, where it shows up in its log.
        _space.UpdateProperty(_space, _channel[PropertyType.VALUE], "10.0.0.5", Quality.Good, DateTimeOffset.Now);
        Assert.True(WaitFor(() => SandboxLog().Contains("10.0.0.5")), SandboxLog());
    }

    private bool Push(int id, CommandType type, int argument, PropertyValueType valueType, object value)
    {
        // Data() is called twice, so the command gets two separate but equal data objects. The
        // argument becomes a single property definition with the given id and value.
        ObjectCommandData Data() => new(new Definition((int)type, type.ToString()), new[] { new PropertyDefinition(argument, "arg", valueType, value) });
        ICommandManager commands = _manager;
        // The returned bool is only the push result. Completion is observed separately, through
        // CommandsCompleted.
        return commands.PushCommand(new ObjectCommand(id, _channel.Id, type, Data(), Data(), 0, ExecutionPriority.Normal));
    }

    /// <summary> The stand-in answers WriteParameter by reporting the argument as the property's value, then success. </summary>
    [Fact]
    public void CommandReportsValueIntoTheSpaceAndCompletes()
    {
        var completed = new BlockingCollection<ObjectCommandState>();
        // The handler is subscribed before the push, so a completion cannot be missed.
        _manager.CommandsCompleted += (_, e) => Array.ForEach(e.Commands, completed.Add);

        // OPC property 1 (the channel's address) stands for the space property VALUE
        Assert.True(Push(7, CommandType.WriteParameter, 1, PropertyValueType.String, "10.0.0.7"));

        // Waits up to 15 s for the first completed command.
        Assert.True(completed.TryTake(out var state, TimeSpan.FromSeconds(15)));
        Assert.Equal((7, CommandResult.Success), (state.Id, state.Result));
        // The value is reported back asynchronously, hence WaitFor. The failure message shows the
        // last value seen.
        Assert.True(WaitFor(() => Equals("10.0.0.7", _channel[PropertyType.VALUE].Value)), $"{_channel[PropertyType.VALUE].Value}");
    }

    /// <summary> The stand-in answers a current data query with measures and an events query with events. </summary>
    [Fact]
    public void SandboxMeasuresAndEventsSurfaceAsManagerEvents()
    {
        var measures = new BlockingCollection<ObjectMeasure>();
        var events = new BlockingCollection<SandboxObjectEvent>();
        // Both handlers are attached before either command is pushed.
        _manager.MeasuresReceived += (_, e) => { foreach (var m in e.Measures) measures.Add(m); };
        _manager.EventsReceived += (_, e) => { foreach (var ev in e.Events) events.Add(ev); };

        Assert.True(Push(8, CommandType.QueryCurrentData, 16, PropertyValueType.Double, 230.5));
        Assert.True(Push(9, CommandType.QueryEventsLog, 5, PropertyValueType.Double, 1d));

        Assert.True(measures.TryTake(out var measure, TimeSpan.FromSeconds(15)));
        // The measure carries the channel's space Id, the pushed property id 16 as its type, and
        // 230.5 unchanged.
        Assert.Equal((_channel.Id, 16, 230.5), (measure.Object.Id, (int)measure.Measure.Type, measure.Measure.Value));
        Assert.True(events.TryTake(out var ev, TimeSpan.FromSeconds(15)));
        // Events carry the channel's GlobalId rather than its space Id.
        Assert.Equal((_channel.GlobalId, 5), (ev.ObjectId, ev.EventCode));
    }

    [Fact]
    public async Task ExecutorServiceRunsACommandThroughTheManager()
    {
        var resolver = new CommandStateResolver(Guid.NewGuid());
        var command = new GenericCommand(Guid.NewGuid(), Guid.Empty, _channel.GlobalId, Guid.NewGuid(), CommandType.QueryCurrentData);

        // Run is bounded at 40 s, so a command that never finishes fails the test.
        await new ExecutorService(_space, _manager).Run(command, new CommandPolicy(30, 1, 0, ExecutionPriority.Normal), resolver, CancellationToken.None)
            .WaitAsync(TimeSpan.FromSeconds(40));

        Assert.Equal(CommandResult.Success, resolver.GetState().State);
        // The sandbox log must show the push with this id.
        Assert.Contains("PushCommand 700010", SandboxLog());
    }

    [Fact]
    public void SyncedSpaceMirrorsTheChannelAndSyncsValuesBothWays()
    {
        var mirror = SyncedPluginsAddressSpaceFactory.CreateSpace(_space, (int)ObjectConsts.CommunicationRoot, NullLogger.Instance);
        var address = mirror.GetObjectBySpaceId(_channel.Id).Properties.OfType<OpcSyncedProperty>()
            .Single(p => p.SpaceProperty == _channel[PropertyType.VALUE]);

        _space.UpdateProperty(_space, _channel[PropertyType.VALUE], "10.0.0.8", Quality.Good, DateTimeOffset.Now);
        // This is asserted right after the update, without WaitFor, so the mirror must pick up a
        // space change synchronously. The reverse check below holds the space to the same rule.
        Assert.Equal("10.0.0.8", address.Value);

        address.Set(this, "10.0.0.9", DateTime.UtcNow, Quality.Good, true, true);
        Assert.Equal("10.0.0.9", _channel[PropertyType.VALUE].Value);
    }

    /// <summary> Each batch starts with a link the sandboxes do not follow: a group under the physical root. </summary>
    [Fact]
    public void LinkBatchesReachTheSandboxesPastALinkTheyDoNotFollow()
    {
        var physic = _space.AddObject(null, _space.Dictionary.GetObjectByID(0));
        AddSpaceObjectsArgs<SpaceObject> Under(SpaceObject where, int definition) =>
            new(where, new AddSpaceObjectArgs(_space.Dictionary.GetObjectByID(definition), "x", [], 1, new Valnevia.Data.TimeInterval(DateTimeOffset.MinValue)));

        // Both objects go in one AddObjects batch, with the group first. added[1] is the channel,
        // which must still reach a sandbox within 40 s.
        var added = _space.AddObjects(Under(physic, 600033), Under(_space.Root(ObjectConsts.CommunicationRoot), (int)ObjectConsts.ConnectDirectTcpIp));
        Assert.True(WaitFor(() => _manager.IsCreatedInSandbox(added[1].Id), 40));

        // Deletes the group and the original channel together. The manager then has to drop the
        // channel's connection.
        _space.Delete(added[0], _channel);
        Assert.True(WaitFor(() => _manager.GetConnectionByObjectId(_channel.Id) is null));
    }

    [Fact]
    public void SandboxThatDiesIsRestarted()
    {
        var restarted = new ManualResetEventSlim();
        // Attached after construction, so only a later start, the restart, sets it.
        _manager.OnSandboxStart += (_, _) => restarted.Set();
        // The stand-in started by this manager: the one serving the port its log is named after
        var port = Path.GetFileNameWithoutExtension(Directory.GetFiles(_logs, "sandbox-*.log", SearchOption.AllDirectories).Single()).Split('-')[1];
        // Log files are named sandbox-<port>, so Split('-')[1] on sandbox-22040 gives 22040. The
        // process is found by its /proc command line, whose arguments are NUL-separated, so only
        // this dll started with this port matches. This lookup works only on Linux.
        var sandbox = System.Diagnostics.Process.GetProcessesByName("dotnet")
            .Single(p => File.ReadAllText($"/proc/{p.Id}/cmdline").Contains($"SandboxStandIn.dll\0{port}\0"));

        sandbox.Kill();

        Assert.True(restarted.Wait(TimeSpan.FromSeconds(40)));
        // The crash leaves exactly one journal record.
        Assert.Single(_journal.Records);
        Assert.True(WaitFor(() => _manager.IsCreatedInSandbox(_channel.Id)));
        // CreateObject appears twice across the logs: once from the first sandbox and once from
        // the restarted one.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(SandboxLog(), "CreateObject").Count);
    }

    [Fact]
    public void LogCleanerRemovesPluginLogsOlderThanFiveDays()
    {
        var old = Path.Combine(_logs, "old", "plugin.log");
        Directory.CreateDirectory(Path.GetDirectoryName(old)!);
        File.WriteAllText(old, "x");
        // The file is made six days old, past the five-day limit. The sandbox logs written during
        // this test are fresh and must survive.
        File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-6));

        // the factory's cleaner first runs 30 s after the factory is made
        Assert.True(WaitFor(() => !File.Exists(old), 45), "old log kept");
        Assert.NotEmpty(Directory.GetFiles(_logs, "sandbox-*.log", SearchOption.AllDirectories));
    }
}
