/*
 * One DbCommandsStore instance fills both store arguments of the policies manager and of the
 * execution environment, so the policy, the command, its retries and its states all go into the
 * file that is printed at the end. The order matters: the dictionary is loaded before definitions
 * are looked up, the store schema is created and migrated before DbCommandsStore is used, and the
 * policy is saved before the command that names it by id is started. The exit code is 0 only when
 * the command ends in Success.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Commands.CommandsService;
using Valnevia.Commands.Storage;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandStorage;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using CommandArgument = Valnevia.Commands.CommandArgument;
using CommandType = Valnevia.Commands.CommandType;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Example;

// commands [commands.db]: creates the SQLite command store, saves an execution policy, queues a
// query-by-interval command for a device agent under that policy, lets the execution environment
// run it (the device side is the small answering manager below: it fails the first try and
// answers the retry), then prints the command and its execution states read back from the store.
public static class CommandsCommand
{
    public static int Run(string[] args)
    {
        var storeFile = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), $"commands-{Guid.NewGuid():N}.db");
        var dictionaryFile = Path.Combine(Path.GetTempPath(), $"dictionary-{Guid.NewGuid():N}.db");
        // Pooling is off so disposing this connection really closes the file before
        // SpaceDictionary opens it again.
        using (var connection = new SqliteConnection($"Data Source={dictionaryFile};Pooling=False"))
        {
            connection.Open();
            using var script = connection.CreateCommand();
            // The two scripts run as one batch, the base dictionary first and then the
            // command-related definitions.
            script.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql"))
                + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "commands-dictionary.sql"));
            script.ExecuteNonQuery();
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(dictionaryFile)));
        dictionary.Load();
        var space = new AddressSpace(new AddressSpaceStorageStub(), dictionary, NullLogger<AddressSpace>.Instance);
        // The inner AddObject makes a new communication root with a null parent, the TCP channel
        // goes under it and the agent under the channel; only the agent's GlobalId is used later,
        // as the command's target.
        var channel = space.AddObject(space.AddObject(null, dictionary.GetObjectByID((int)ObjectConsts.CommunicationRoot)), dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp));
        var agent = space.AddObject(channel, dictionary.GetObjectByID((int)ObjectConsts.SpodesDeviceAgent));

        var connectionString = $"Data Source={storeFile};Pooling=False";
        var storage = new DbCommandStorage(DbCommandStorage.SQLiteProvider, connectionString, NullLogger.Instance);
        using (var context = storage.OpenStorageContext())
        {
            // The schema is created and migrated in the same storage context, before any store
            // call.
            context.CreateStorage();
            storage.MigrateDatabase(context.Context);
        }
        var store = new DbCommandsStore(DbCommandStorage.SQLiteProvider, connectionString);

        var policy = new ExecutionPolicy(Guid.NewGuid(), "Опрос счётчика", TimeSpan.FromSeconds(30), 3, TimeSpan.FromSeconds(1), ExecutionPriority.High);
        new ExecutionPoliciesManager(store, store).AddOrUpdatePoliciesAsync(new[] { policy }).Wait();

        var environment = new ExecutionEnvironment(new ExecutorService(space, new AnsweringDevice()), store, store);
        // The interval is the last day: with to at 12:00 today, Begin is 12:00 yesterday.
        var to = DateTimeOffset.Now;
        var command = new GenericCommand(Guid.NewGuid(), policy.Id, agent.GlobalId, Guid.NewGuid(), CommandType.QueryByInterval,
            new CommandArgument(CommandArgumentType.Begin, to.AddDays(-1)), new CommandArgument(CommandArgumentType.End, to), new CommandArgument(CommandArgumentType.Phase, (int)Valnevia.Data.Measures.Phase.A));
        var packet = environment.StartAsync(command).Result;
        // Wait returns after at most 60 s whether or not the task has finished; its result is not
        // checked, so printing goes on with whatever was stored.
        packet.ExecutingTask.Wait(TimeSpan.FromSeconds(60));

        Console.WriteLine($"store: {storeFile}");
        foreach (var record in store.GetCommands(Valnevia.Commands.Storage.CommandsFilter.AllCommands(), true))
        {
            Console.WriteLine($"command {record.CommandId} {record.Type} target {record.TargetObjectId} policy '{policy.Name}' completed={record.Completed}");
            foreach (var argument in record.Arguments)
                Console.WriteLine($"  {argument.Type} = {argument.Value}");
        }
        var states = store.GetExecutionStatesAsync(ExecutionStatesFilter.AllStates(new[] { command.Id })).ToBlockingEnumerable();
        foreach (var state in states)
            Console.WriteLine($"  {state.Timestamp:HH:mm:ss.fff} {state.State}");
        return packet.StateResolvers[0].GetState().State == CommandResult.Success ? 0 : 1;
    }

    // Device side for the example (in the program a sandbox manager executes commands): answers
    // the first try of a command with an error and the next one with success.
    private sealed class AnsweringDevice : CommandManagerBase
    {
        /// <summary>
        /// Every pushed command is recorded here; the list decides between first try and retry and
        /// is also what GetCommands returns, for any user and types.
        /// </summary>
        private readonly List<IObjectCommand> _commands = new();

        public AnsweringDevice() : base(NullLogger.Instance) { }

        public override bool PushCommand(IObjectCommand command)
        {
            base.PushCommand(command);
            bool first;
            lock (_commands)
            {
                // first is true only when no equal command was pushed before, so the first push
                // ends in Error and every later one in Success.
                first = !_commands.Contains(command);
                _commands.Add(command);
            }
            command.SetState(0.5, "опрос", CommandResult.Executing);
            var answer = first ? CommandResult.Error : CommandResult.Success;
            // The final state comes 200 ms later on a continuation, so PushCommand returns true
            // while the command is still Executing at 0.5.
            Task.Delay(200).ContinueWith(_ =>
            {
                command.SetState(1, first ? "нет ответа" : "данные получены", answer);
                command.Complete();
            });
            return true;
        }

        public override void CancelCommand(int id) { }

        public override bool CanExecute(IObjectCommand command) => true;

        public override IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types) => _commands;
    }
}
