/*
 * Keeps an in-memory table of command packets, starts their commands on ExecutorService, and
 * persists commands and their state changes through the commands writer. StartAsync saves new
 * commands, resolves their policies and runs one task per command, with one cancellation source
 * per packet. RestoreCommandsAsync reloads recent commands from storage, groups them by packet,
 * and either resumes each command with its remaining time and tries or marks it finished. Live
 * resolvers report back through OnCommandStateChanged, which writes state records. Finished
 * packets are removed only when the table is large and no purge has run recently.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Commands.Storage;

namespace Valnevia.Commands.CommandsService
{
    public class ExecutionEnvironment : IExecutionEnvironment
    {
        private readonly ICommandsReader _commandsReader;
        private readonly ICommandsWriter _commandsWriter;
        private readonly ExecutorService _executorService;
        /// <summary>
        /// Maps a packet id to its environment. A null value marks an id that StartAsync has
        /// reserved while that packet's commands are still being saved and started.
        /// </summary>
        private readonly Dictionary<Guid, IPacketExecEnvironment> _environments = new();
        private readonly ArrayPool<Guid> _guidArrayPool = ArrayPool<Guid>.Shared;
        /// <summary>
        /// DateTime ticks of the last purge. It starts at construction time, so the first purge
        /// waits at least ProcessingTicksThreshold.
        /// </summary>
        private long _lastHandlingTicks;


        private const int _processingLengthThresholdDefault = 200;
        private static readonly long _processingTicksThresholdDefault = TimeSpan.FromSeconds(30).Ticks;
        private static readonly IExecutionStateRecord[] _emptyExecStateRecords = Array.Empty<IExecutionStateRecord>();


        /// <summary>
        /// Purging needs both conditions: more than 200 entries by default, and more than 30
        /// seconds since the last purge.
        /// </summary>
        public long ProcessingTicksThreshold { get; set; } = _processingTicksThresholdDefault;
        public int ProcessingLengthThreshold { get; set; } = _processingLengthThresholdDefault;


        public ExecutionEnvironment(ExecutorService executorService, ICommandsReader commandsReader, ICommandsWriter commandsWriter)
        {
            _commandsReader = commandsReader ?? throw new ArgumentNullException(nameof(commandsReader));
            _commandsWriter = commandsWriter ?? throw new ArgumentNullException(nameof(commandsWriter));
            _executorService = executorService ?? throw new ArgumentNullException(nameof(executorService));
            _lastHandlingTicks = DateTime.Now.Ticks;
        }



        public async Task RestoreCommandsAsync()
        {
            List<ICommandPolicyRecord> policies = (await _commandsReader.GetExecutionPoliciesAsync().ToListAsync());
            // Uses the longest MaxDuration of any stored policy, or 60 seconds if there are none,
            // so that no command still inside its time limit is missed.
            int duration = policies
                .Count > 0
                    ? policies.Max(p => p.MaxDuration)
                    : CommandPolicy.Default.MaxDuration;
            Storage.CommandsFilter filter = Storage.CommandsFilter.AllCommands(DateTimeOffset.Now.AddSeconds(-duration));
            // Sorting by packet id puts each packet's commands next to each other, which the
            // grouping loop below relies on.
            ICommandRecord[] commandRecords = await _commandsReader.GetCommandsAsync(filter, true)
                .OrderBy(r => r.CommandPacketId)
                .ToArrayAsync();

            // These arrays stay index-aligned with commandRecords, so index i in the states and
            // policies refers to the same command.
            Guid[] cmdIds = new Guid[commandRecords.Length];
            Guid[] policiesIds = new Guid[commandRecords.Length];

            for (int i = 0; i < commandRecords.Length; i++) {
                cmdIds[i] = commandRecords[i].CommandId;
                policiesIds[i] = commandRecords[i].ExecutionPolicyId;
            }

            IExecutionStateRecord[][] cmdStates = await GetExecutionStates(cmdIds);
            CommandPolicy[] cmdPolicies = await GetPolicies(policiesIds);

            lock (_environments) {
                int start = 0;

                // This loop closes a run each time the packet id changes. For ids A, A, B it calls
                // TryStart for A with indexes 0..1; the final B run, 2..2, is handled after the
                // loop.
                for (int i = 1; i < commandRecords.Length; i++) {
                    if (commandRecords[i - 1].CommandPacketId != commandRecords[i].CommandPacketId) {
                        TryStart(commandRecords[start].CommandPacketId, commandRecords, cmdPolicies, cmdStates, start, i - 1, out PacketExecEnvironment env);
                        start = i;
                    }
                }

                // Starts the last run. With no records, nothing is started.
                if (commandRecords.Length > 0) {
                    TryStart(commandRecords[start].CommandPacketId, commandRecords, cmdPolicies, cmdStates, start, commandRecords.Length - 1, out PacketExecEnvironment env);
                }
            }
        }


        public Task<IPacketExecEnvironment> StartAsync(Command command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            return StartAsync(command.Id, new Command[1] { command });
        }


        public async Task<IPacketExecEnvironment> StartAsync(Guid id, Command[] commands)
        {
            if (commands == null) throw new ArgumentNullException(nameof(commands));

            // проверка данных.
            Dictionary<Guid, IPacketExecEnvironment> environments = _environments;
            lock (environments) {
                HandlingEnvironments();

                if (_environments.ContainsKey(id))
                    throw new ArgumentException($"Команда/Пакет команд с ID='{id}' уже запущен");

                // Reserves the id with a null value under the lock, so a second start with the
                // same id throws while this one is still saving.
                _environments.Add(id, null!);
            }

            try {
                // Commands are persisted before they run, so the state records that the handler
                // writes refer to commands already in storage.
                await SaveCommandsAsync(id, commands);

                Guid[] policiesIds = new Guid[commands.Length];
                for (int i = 0; i < commands.Length; i++) {
                    policiesIds[i] = commands[i].ExecutionPolicyId;
                }
                CommandPolicy[] policies = await GetPolicies(policiesIds);

                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                CommandStateResolver[] stateResolvers = new CommandStateResolver[commands.Length];
                Task[] tasks = new Task[commands.Length];
                for (int i = 0; i < commands.Length; i++) {
                    stateResolvers[i] = new CommandStateResolver(commands[i].Id, id);
                    // Every resolver created here reports through OnCommandStateChanged, which
                    // relies on the sender being a CommandStateResolver.
                    stateResolvers[i].OnStateChanged = OnCommandStateChanged;
                    // All commands in the packet share one cancellation token, so cancelling it
                    // affects the whole packet.
                    tasks[i] = _executorService.Run(commands[i], policies[i], stateResolvers[i], cancellationTokenSource.Token);
                }

                // A single command's task is used as it is; several tasks are combined with
                // WhenAll.
                Task task = tasks.Length > 1 ? Task.WhenAll(tasks) : tasks[0];

                PacketExecEnvironment packetExecEnvironment = new PacketExecEnvironment(id, stateResolvers, cancellationTokenSource, task);
                environments = _environments;
                lock (environments) {
                    // Replaces the null reservation with the real environment. From this point,
                    // TryGetEnvironment and GetEnvironments can see it.
                    _environments[id] = packetExecEnvironment;
                }

                return packetExecEnvironment;
            }
            catch {
                lock (_environments) {
                    // Removes the entry only if it is still the null reservation, so a real
                    // environment is never removed here.
                    if (_environments.TryGetValue(id, out IPacketExecEnvironment reserved) && reserved == null)
                        _environments.Remove(id);
                }
                throw;
            }
        }

        public bool TryGetEnvironment(Guid id, out IPacketExecEnvironment environment)
        {
            lock (_environments) {
                return _environments.TryGetValue(id, out environment) && environment != null;
            }
        }

        public IPacketExecEnvironment[] GetEnvironments()
        {
            lock (_environments) {
                // The rented array can be longer than Count. Only the first toRemoveIndex slots
                // are filled and passed on.
                Guid[] toRemoveIds = _guidArrayPool.Rent(_environments.Count);
                int toRemoveIndex = 0;

                IPacketExecEnvironment[] envs = _environments
                    .Where(eRecord => eRecord.Value != null)
                    .Select(eRecord => {
                        // A packet counts as finished when every one of its resolvers reports
                        // IsCompleted. Finished packets are still returned in this call, even if
                        // they are then purged.
                        if (eRecord.Value.StateResolvers.All(r => r.IsCompleted == true)) {
                            toRemoveIds[toRemoveIndex] = eRecord.Key;
                            toRemoveIndex++;
                        }

                        return eRecord.Value;
                    }).ToArray();

                HandlingEnvironments(toRemoveIds.AsSpan()[..toRemoveIndex]);

                _guidArrayPool.Return(toRemoveIds);

                return envs;
            }
        }

        private bool TryStart(Guid id, ICommandRecord[] commands, CommandPolicy[] policies, IExecutionStateRecord[][] executionStates, int startIndex, int endIndex, out PacketExecEnvironment env)
        {
            env = null!;
            // The start and end indexes are inclusive, so the run 2..4 holds 3 commands.
            int packetCount = endIndex - startIndex + 1;
            // A packet that is already in the table is left as it is and not restarted.
            if (_environments.ContainsKey(id))
                return false;

            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            ICommandStateResolver[] stateResolvers = new ICommandStateResolver[packetCount];
            Task[] tasks = new Task[packetCount];

            for (int i = startIndex, n = 0; i <= endIndex; i++, n++) {

                // Each stored Run state counts as one attempt already used. With MaxTryCount 3 and
                // two Run records, one try is left.
                int triesCount = policies[i].MaxTryCount - executionStates[i].Where(es => es.State == CommandResultEx.Run).Count();
                // This is the time left in the command's limit. With MaxDuration 60 and a command
                // created 45 seconds ago, 15 seconds remain; the value can be negative.
                int duration = policies[i].MaxDuration - SafeConvertDoubleToInt((DateTimeOffset.Now - commands[i].BirthTime).TotalSeconds);

                // States are sorted newest first, so index 0 holds the latest state. With no
                // states, the result is default(CommandResult).
                if (commands[i].Completed) {
                    CommandResult resultCode = default;
                    if (executionStates[i] != null && executionStates[i].Length > 0)
                        resultCode = (CommandResult)executionStates[i][0].State;

                    stateResolvers[n] = CreateCompletedResolver(commands[i], resultCode);
                    tasks[n] = Task.CompletedTask;
                }
                else if (triesCount <= 0) {
                    stateResolvers[n] = CreateCompletedResolver(commands[i], CommandResult.Timeout);
                    tasks[n] = Task.CompletedTask;
                }
                else if (duration <= 0) {
                    stateResolvers[n] = CreateCompletedResolver(commands[i], CommandResult.Timeout);
                    tasks[n] = Task.CompletedTask;
                }
                else {
                    CommandStateResolver stateResolver = new CommandStateResolver(commands[i].CommandId, id);
                    stateResolver.OnStateChanged = OnCommandStateChanged;
                    stateResolvers[n] = stateResolver;
                    // The resumed run gets the remaining seconds and the remaining tries as its
                    // limits, with the original retry delay and priority.
                    CommandPolicy policy = new CommandPolicy(duration, triesCount, policies[i].RetryDelay, policies[i].Priority);
                    GenericCommand command = new GenericCommand(commands[i].CommandId, commands[i].ExecutionPolicyId, commands[i].TargetObjectId, commands[i].CommandQueueId, commands[i].Type, commands[i].Arguments.Select(a => new CommandArgument(a.Type, a.Value)).ToArray());

                    tasks[n] = _executorService.Run(command, policy, stateResolver, cancellationTokenSource.Token);
                }
            }

            Task task = tasks.Length > 1 ? Task.WhenAll(tasks) : tasks[0];

            env = new PacketExecEnvironment(id, stateResolvers, cancellationTokenSource, task);
            _environments.Add(id, env);
            return true;
        }


        /// <summary>
        /// Clamps the value to the int range before casting, so a very large elapsed time turns
        /// into int.MinValue or int.MaxValue instead of an out-of-range cast.
        /// </summary>
        private static int SafeConvertDoubleToInt(double d)
        {
            if (d < int.MinValue)
                return int.MinValue;
            if (d > int.MaxValue)
                return int.MaxValue;

            return (int)d;
        }


        private void HandlingEnvironments()
        {
            // Collects finished packets, then passes them on; they are removed only if the
            // thresholds in the span overload allow it.
            Guid[] toRemoveIds = _guidArrayPool.Rent(_environments.Count);
            int toRemoveIndex = 0;

            lock (_environments) {
                foreach (KeyValuePair<Guid, IPacketExecEnvironment> eRecord in _environments) {
                    if (eRecord.Value != null) {
                        if (eRecord.Value.StateResolvers.All(r => r.IsCompleted == true)) {
                            toRemoveIds[toRemoveIndex] = eRecord.Key;
                            toRemoveIndex++;
                        }
                    }
                }

                HandlingEnvironments(toRemoveIds.AsSpan()[..toRemoveIndex]);
            }

            _guidArrayPool.Return(toRemoveIds);
        }

        private void HandlingEnvironments(Span<Guid> toRemoveIds)
        {
            // Does nothing while the table holds no more than ProcessingLengthThreshold entries.
            // For example, with 201 entries and the last purge 40 seconds ago, the finished ones
            // are removed and the timer resets.
            if (_environments.Count > ProcessingLengthThreshold) {
                if ((DateTime.Now.Ticks - _lastHandlingTicks) > ProcessingTicksThreshold) {
                    foreach (Guid key in toRemoveIds) {
                        _environments.Remove(key);
                    }

                    _lastHandlingTicks = DateTime.Now.Ticks;
                }
            }
        }


        /// <summary>
        /// Raised only by CommandStateResolver; the cast fails for any other sender. The handler is
        /// synchronous, so the writes are waited for here and a failed write fails the run.
        /// </summary>
        private void OnCommandStateChanged(object sender, CommandState commandState)
        {
            CommandStateResolver resolver = (CommandStateResolver)sender;

            bool isCompleted = resolver.IsCompleted;

            ResultValueArgs[] rValues = null!;
            if (isCompleted) {
                // On completion, only result properties with non-null values are kept. If the
                // command has no ResultData, rValues is null.
                rValues = resolver
                    .Command
                    .ResultData?
                    .Properties
                    .Where(p => p.Value != null)
                    .Select(p => new ResultValueArgs((ResultArgType)p.Definition.Type, p.Value))
                    .ToArray()!;
            }

            // запишем состояние
            _commandsWriter.AddCommandsStatesAsync(
                new[] { new AddExecutionStateArgs(commandState.CommandId, DateTimeOffset.Now, (CommandResultEx)commandState.State, CommandStateReason.None, rValues) }
            ).GetAwaiter().GetResult();

            // если команда завершена - отметим
            if (isCompleted) {
                // Marks the command complete in storage only after its final state has been
                // written.
                _commandsWriter.CompleteCommandsAsync(new[] { resolver.CommandId }).GetAwaiter().GetResult();
            }
        }



        private Task SaveCommandsAsync(Guid packetId, Command[] commands)
        {
            // The local iterator is lazy, so the argument records are built when the writer
            // enumerates them, and each record gets its own creation time.
            return _commandsWriter.AddCommandsAsync(CreateRecord());

            IEnumerable<AddCommandArgs> CreateRecord()
            {

                for (int i = 0; i < commands.Length; i++) {
                    yield return new AddCommandArgs(
                        commands[i].Id,
                        packetId,
                        commands[i].CommandQueueId,
                        commands[i].Type,
                        commands[i].TargetId,
                        DateTimeOffset.Now,
                        Guid.Empty,
                        commands[i].ExecutionPolicyId,
                        commands[i].Arguments?.Select(a => new CommandArgumentArgs(a.ArgumentType, a.Value)).ToArray()!
                    );
                }
            }
        }

        private async Task<CommandPolicy[]> GetPolicies(Guid[] policiesIds)
        {
            // Each distinct policy id is requested once. The result is then mapped back in input
            // order, so duplicate ids get the same policy.
            Dictionary<Guid, ExecutionPolicy> dict = await _commandsReader
                .GetExecutionPoliciesAsync(policiesIds.Distinct().ToArray())
                .Select(p => ToModel(p))
                .ToDictionaryAsync(p => p.Id);
            CommandPolicy[] result = new CommandPolicy[policiesIds.Length];

            for (int i = 0; i < policiesIds.Length; i++) {
                if (dict.TryGetValue(policiesIds[i], out ExecutionPolicy policy)) {
                    // Durations are cut to whole seconds by the int cast, so 90.9 seconds becomes
                    // 90.
                    result[i] = new CommandPolicy((int)policy.MaxDuration.TotalSeconds, policy.MaxTryCount, (int)policy.RetryDelay.TotalSeconds, policy.Priority);
                }
                else {
                    // Ids not found in storage fall back to the default of 60 seconds, 3 tries and
                    // a 10 second delay.
                    result[i] = CommandPolicy.Default;
                }

            }

            return result;
        }

        private async Task<IExecutionStateRecord[][]> GetExecutionStates(Guid[] commandsIds)
        {
            IExecutionStateRecord[][] result = new IExecutionStateRecord[commandsIds.Length][];
            for (int i = 0; i < result.Length; i++) {
                // Every slot starts as the shared empty array, so commands with no stored states
                // get an empty array, never null.
                result[i] = _emptyExecStateRecords;
            }

            IAsyncEnumerable<System.Linq.IAsyncGrouping<Guid, IExecutionStateRecord>> records = _commandsReader.GetExecutionStatesAsync(new ExecutionStatesFilter(commandsIds))
                .GroupBy(es => es.CommandId);

            await foreach (System.Linq.IAsyncGrouping<Guid, IExecutionStateRecord> g in records) {
                Guid cmdId = g.Key;
                // Newest first, which TryStart relies on when it reads the latest state at index
                // 0.
                IExecutionStateRecord[] esRecord = await g.OrderByDescending(esr => esr.Timestamp).ToArrayAsync();

                // Every index with a matching id gets the same array, so a duplicated command id
                // is filled at each of its positions.
                for (int i = 0; i < commandsIds.Length; i++) {
                    if (commandsIds[i] == cmdId) {
                        result[i] = esRecord;
                    }
                }
            }

            return result;
        }

        private static ExecutionPolicy ToModel(ICommandPolicyRecord policyRecord)
            => new ExecutionPolicy(
                policyRecord.Id, 
                policyRecord.Name, 
                TimeSpan.FromSeconds(policyRecord.MaxDuration),
                policyRecord.MaxTryCount,
                TimeSpan.FromSeconds(policyRecord.RetryDelay), 
                policyRecord.Priority
            );

        internal static CompletedCommandStateResolver CreateCompletedResolver(ICommandRecord command, CommandResult state, string? textState = null)
        {
            // A restored finished command is reported at CompletedPercent progress, with its
            // packet id taken from the stored record.
            CommandState commandState = new CommandState(command.CommandId, state, CommandState.CompletedPercent, textState);
            return new CompletedCommandStateResolver(command.CommandId, command.CommandPacketId, commandState);
        }
    }
}
