/*
 * Implements the command reader and writer over four LinqToDB-mapped tables: commands, their
 * arguments, execution states with result values, and policies. Every call goes through Run, which
 * takes one lock and opens a new DbDataContext, so the calls on one instance never overlap. The
 * async-named methods do all their database work before they return and then hand back a completed
 * task or a sequence over lists already loaded. Values are stored by Encode as invariant text plus
 * a type name, and Decode rebuilds them each time Value is read. A command's current state is its
 * state with the greatest ticks, ties broken by the greater id.
 */
using LinqToDB;
using LinqToDB.Mapping;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Commands;
using Valnevia.Commands.Storage;
using Valnevia.Services.CommandStorage.DbContext;
using CommandsFilter = Valnevia.Commands.Storage.CommandsFilter;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Читатель и писатель команд среды исполнения над базой хранилища команд (таблицы EXEC_*,
    /// создаются скриптом хранилища): команды с аргументами, состояния исполнения с результатами
    /// и политики исполнения. Каждая операция открывает своё соединение; операции выполняются по
    /// очереди, так что состояния, записанные без ожидания, ложатся в порядке вызовов.
    /// </summary>
    public class DbCommandsStore : ICommandsReader, ICommandsWriter
    {
        private readonly string _providerName;
        private readonly string _connectionString;
        /// <summary>
        /// The lock serializes the operations of this instance only; another DbCommandsStore on the
        /// same database is not held back by it.
        /// </summary>
        private readonly object _sync = new object();

        public DbCommandsStore(string providerName, string connectionString)
        {
            // Nothing connects here; the first connection opens on the first operation.
            _providerName = providerName ?? throw new ArgumentNullException(nameof(providerName));
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
        }

        #region ICommandsReader

        /// <summary>
        /// GetCommands runs in full before the sequence is returned, so a null filter or a database
        /// error throws from this call, not during enumeration.
        /// </summary>
        public IAsyncEnumerable<ICommandRecord> GetCommandsAsync(CommandsFilter filter, bool withArguments, CancellationToken cancellation = default)
            => GetCommands(filter, withArguments).ToAsyncEnumerable();

        public IReadOnlyList<ICommandRecord> GetCommands(CommandsFilter filter, bool withArguments)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            return Run(db =>
            {
                // Both bounds are inclusive and compared as UTC ticks. For example, 12:00 at
                // +03:00 is compared as 09:00 UTC.
                long from = filter.From.UtcTicks, to = filter.To.UtcTicks;
                IQueryable<ExecCommand> q = db.GetTable<ExecCommand>().Where(c => c.BirthTicks >= from && c.BirthTicks <= to);
                // An empty id list means no condition on that column. Contains over a captured
                // collection becomes an IN list in the SQL.
                if (filter.UsersIds.Count > 0) q = q.Where(c => filter.UsersIds.Contains(c.UserId));
                if (filter.TargetsIds.Count > 0) q = q.Where(c => filter.TargetsIds.Contains(c.TargetObjectId));
                if (filter.Types.Count > 0) q = q.Where(c => filter.Types.Contains(c.Type));
                // Any other CompletedFilter value adds no condition.
                if (filter.Completed == CompletedFilter.CompletedOnly) q = q.Where(c => c.Completed);
                if (filter.Completed == CompletedFilter.NotCompletedOnly) q = q.Where(c => !c.Completed);
                List<ExecCommand> commands = q.ToList();

                // Состояние команды - её последнее записанное состояние исполнения.
                if (filter.States.Count > 0)
                {
                    // States are read only for the commands already loaded, then reduced by
                    // LastStates to one per command. When a States filter is set, a command with
                    // no recorded state is dropped.
                    var last = LastStates(ReadStates(db, commands.Select(c => c.CommandId).ToArray()))
                        .ToDictionary(s => s.CommandId, s => s.State);
                    // Only the last state is tested. A command whose states were Running and then
                    // Success does not match a filter of Running alone.
                    commands = commands.Where(c => last.TryGetValue(c.CommandId, out var s) && filter.States.Contains(s)).ToList();
                }

                if (withArguments)
                {
                    // The lookup yields an empty group for a command without arguments, so every
                    // command ends up with an array, never null.
                    var arguments = ReadArguments(db, commands.Select(c => c.CommandId).ToArray()).ToLookup(a => a.CommandId);
                    foreach (var c in commands)
                    {
                        c.Arguments = arguments[c.CommandId].ToArray();
                        c.LoadedWithArguments = true;
                    }
                }
                // The cast succeeds because IReadOnlyList is covariant and ExecCommand implements
                // ICommandRecord.
                return (IReadOnlyList<ICommandRecord>)commands;
            });
        }

        public IAsyncEnumerable<IExecutionStateRecord> GetExecutionStatesAsync(ExecutionStatesFilter filter, bool withStateValues = false, CancellationToken cancellation = default)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            return Run(db =>
            {
                long from = filter.From.UtcTicks, to = filter.To.UtcTicks;
                // An empty CommandsIds reads the states of all commands. The time window is
                // applied in memory after loading, with both bounds inclusive.
                List<ExecState> states = ReadStates(db, filter.CommandsIds.ToArray())
                    .Where(s => s.Ticks >= from && s.Ticks <= to)
                    .ToList();
                // Last is taken inside the time window and before the state filter. So "last"
                // means last within the window, and the state filter tests only that one state.
                if (filter.Last) states = LastStates(states).ToList();
                if (filter.States.Count > 0) states = states.Where(s => filter.States.Contains(s.State)).ToList();

                if (withStateValues)
                {
                    long[] ids = states.Select(s => s.Id).ToArray();
                    // The values of all selected states come from one query, grouped by StateId.
                    var values = db.GetTable<ExecStateValue>().Where(v => ids.Contains(v.StateId)).ToList().ToLookup(v => v.StateId);
                    foreach (var s in states)
                    {
                        // The values table holds no command id or time, so each value object is
                        // given those of its owning state. ToArray runs this Select once.
                        s.Values = values[s.Id].Select(v => { v.CommandId = s.CommandId; v.Timestamp = s.Timestamp; return v; }).ToArray();
                        s.LoadedWithValues = true;
                    }
                }
                return states;
            }).Cast<IExecutionStateRecord>().ToAsyncEnumerable();
        }

        public IAsyncEnumerable<ICommandArgument> GetCommandsArgumentsAsync(Guid[] commandsIds, CancellationToken cancellation = default)
            => Run(db => ReadArguments(db, commandsIds ?? throw new ArgumentNullException(nameof(commandsIds)))).ToAsyncEnumerable();

        /// <summary>
        /// Без списка идентификаторов (null) читаются все политики.
        /// </summary>
        public IAsyncEnumerable<ICommandPolicyRecord> GetExecutionPoliciesAsync(Guid[] executionPoliciesIds = null, bool withCommands = false, CancellationToken cancellation = default)
        {
            return Run(db =>
            {
                IQueryable<ExecPolicy> q = db.GetTable<ExecPolicy>();
                // A null list reads all policies; otherwise only policies whose Id is in the
                // array.
                if (executionPoliciesIds != null) q = q.Where(p => executionPoliciesIds.Contains(p.Id));
                List<ExecPolicy> policies = q.ToList();
                if (withCommands)
                {
                    Guid[] ids = policies.Select(p => p.Id).ToArray();
                    // Each policy's commands come from a single query. They are loaded without
                    // arguments, and a policy with no commands keeps its empty array.
                    var commands = db.GetTable<ExecCommand>().Where(c => ids.Contains(c.ExecutionPolicyId)).ToList().ToLookup(c => c.ExecutionPolicyId);
                    foreach (var p in policies)
                        p.Commands = commands[p.Id].ToArray();
                }
                return policies;
            }).Cast<ICommandPolicyRecord>().ToAsyncEnumerable();
        }

        #endregion

        #region ICommandsWriter

        public Task AddCommandsAsync(IEnumerable<AddCommandArgs> args, CancellationToken cancellation = default)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));
            Run(db =>
            {
                // If any insert throws, Commit is never reached, and disposing the transaction
                // discards the whole batch.
                using var transaction = db.BeginTransaction();
                foreach (var a in args)
                {
                    // Completed is not set, so a new command row starts as not completed.
                    db.Insert(new ExecCommand
                    {
                        CommandId = a.CommandId,
                        CommandPacketId = a.CommandPacketId,
                        CommandQueueId = a.CommandQueueId,
                        Type = a.CommandType,
                        TargetObjectId = a.TargetId,
                        BirthTicks = a.BirthTime.UtcTicks,
                        UserId = a.UserId,
                        ExecutionPolicyId = a.ExecutionPolicyId,
                    });
                    foreach (var arg in a.Arguments)
                    {
                        // Arguments get only an identity Id, so ReadArguments, ordering by Id,
                        // returns them in insertion order.
                        var (text, type) = Encode(arg.Value);
                        db.Insert(new ExecArgument { CommandId = a.CommandId, Type = arg.Type, Text = text, ValueType = type });
                    }
                }
                transaction.Commit();
                // The 0 only satisfies Run's return type.
                return 0;
            });
            // The work has already finished here, so failures throw from the call itself rather
            // than faulting the returned task.
            return Task.CompletedTask;
        }

        public Task AddCommandsStatesAsync(IEnumerable<AddExecutionStateArgs> args, CancellationToken cancellation = default)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));
            Run(db =>
            {
                using var transaction = db.BeginTransaction();
                foreach (var a in args)
                {
                    // The identity generated for the state row becomes the STATE_ID of its values,
                    // which is why the state must be inserted first.
                    long stateId = db.InsertWithInt64Identity(new ExecState { CommandId = a.CommandId, Ticks = a.Timestamp.UtcTicks, State = a.State, Reason = a.Reason });
                    foreach (var v in a.Values)
                    {
                        var (text, type) = Encode(v.Value);
                        db.Insert(new ExecStateValue { StateId = stateId, Type = v.Type, Text = text, ValueType = type });
                    }
                }
                transaction.Commit();
                return 0;
            });
            return Task.CompletedTask;
        }

        public Task CompleteCommandsAsync(IEnumerable<Guid> commandIds, CancellationToken cancellation = default)
        {
            Guid[] ids = (commandIds ?? throw new ArgumentNullException(nameof(commandIds))).ToArray();
            // A single UPDATE statement; ids that match no row are simply skipped.
            Run(db => db.GetTable<ExecCommand>().Where(c => ids.Contains(c.CommandId)).Set(c => c.Completed, true).Update());
            return Task.CompletedTask;
        }

        public Task AddOrUpdateExecutionPoliciesAsync(AddOrUpdateExecutionPolicyArgs[] args, CancellationToken cancellation = default)
        {
            if (args == null) throw new ArgumentNullException(nameof(args));
            Run(db =>
            {
                using var transaction = db.BeginTransaction();
                foreach (var a in args)
                {
                    // A policy whose Id already exists has all its mapped columns replaced;
                    // otherwise a new row is inserted.
                    db.InsertOrReplace(new ExecPolicy
                    {
                        Id = a.Id,
                        Name = a.Name,
                        MaxDuration = a.MaxDuration,
                        MaxTryCount = a.MaxTryCount,
                        RetryDelay = a.RetryDelay,
                        Priority = a.Priority,
                    });
                }
                transaction.Commit();
                return 0;
            });
            return Task.CompletedTask;
        }

        public Task DeleteExecutionPoliciesAsync(Guid[] ids, CancellationToken cancellation = default)
        {
            if (ids == null) throw new ArgumentNullException(nameof(ids));
            // Only policy rows are deleted; commands keep whatever EXECUTION_POLICY_ID they
            // stored.
            Run(db => db.GetTable<ExecPolicy>().Where(p => ids.Contains(p.Id)).Delete());
            return Task.CompletedTask;
        }

        #endregion

        #region Private

        /// <summary>
        /// The context is disposed when the action returns, so every action must finish its queries
        /// inside, which is why results are materialized with ToList.
        /// </summary>
        private T Run<T>(Func<DbDataContext, T> action)
        {
            lock (_sync)
            {
                using var db = DbDataContext.Create(_providerName, _connectionString);
                return action(db);
            }
        }

        private static List<ExecState> ReadStates(DbDataContext db, Guid[] commandsIds)
        {
            IQueryable<ExecState> q = db.GetTable<ExecState>();
            // An empty id array applies no condition, so every state in the table is read.
            if (commandsIds.Length > 0) q = q.Where(s => commandsIds.Contains(s.CommandId));
            // Ordering by identity Id gives the states in insertion order.
            return q.OrderBy(s => s.Id).ToList();
        }

        /// <summary>
        /// Ties on Ticks are broken by Id. For example, (Ticks 5, Id 1) and (Ticks 5, Id 2) give Id
        /// 2, while a state inserted later with smaller ticks still loses to an earlier one with
        /// larger ticks.
        /// </summary>
        private static IEnumerable<ExecState> LastStates(IEnumerable<ExecState> states)
            => states.GroupBy(s => s.CommandId).Select(g => g.OrderBy(s => s.Ticks).ThenBy(s => s.Id).Last());

        private static List<ExecArgument> ReadArguments(DbDataContext db, Guid[] commandsIds)
            => db.GetTable<ExecArgument>().Where(a => commandsIds.Contains(a.CommandId)).OrderBy(a => a.Id).ToList();

        /// <summary>
        /// Значение хранится текстом (инвариантная культура, время - в формате "o") вместе с именем
        /// его типа; перечисления хранятся своим целым значением.
        /// </summary>
        private static (string text, string type) Encode(object value)
        {
            // The order of the cases matters. Enum comes first, so an enum value 3 is stored as
            // ("3", "System.Int64") and reads back as a long, not as the enum.
            switch (value)
            {
                case Enum e:
                    return (Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture), typeof(long).FullName);
                case DateTimeOffset dto:
                    return (dto.ToString("o", CultureInfo.InvariantCulture), typeof(DateTimeOffset).FullName);
                case DateTime dt:
                    return (dt.ToString("o", CultureInfo.InvariantCulture), typeof(DateTime).FullName);
                case byte[] bytes:
                    return (Convert.ToBase64String(bytes), typeof(byte[]).FullName);
                default:
                    // Any other value is stored as invariant text with its full type name; for
                    // example, 1.5 gives ("1.5", "System.Double").
                    return (Convert.ToString(value, CultureInfo.InvariantCulture), value.GetType().FullName);
            }
        }

        private static object Decode(string text, string type)
        {
            // The named types get their own parsers. Any other type name goes through
            // Convert.ChangeType.
            switch (type)
            {
                case "System.DateTimeOffset":
                    // RoundtripKind keeps the offset or Kind that the "o" format wrote.
                    return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                case "System.DateTime":
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                case "System.Byte[]":
                    return Convert.FromBase64String(text);
                case "System.Guid":
                    return Guid.Parse(text);
                case "System.TimeSpan":
                    return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                default:
                    // Type.GetType without an assembly name finds only types from this assembly or
                    // the core library. It throws for any other name because throwOnError is true.
                    return Convert.ChangeType(text, Type.GetType(type, true), CultureInfo.InvariantCulture);
            }
        }

        [Table(Name = "EXEC_COMMANDS")]
        private class ExecCommand : ICommandRecord
        {
            [Column(Name = "COMMAND_ID"), PrimaryKey] public Guid CommandId { get; set; }
            [Column(Name = "COMMAND_PACKET_ID")] public Guid CommandPacketId { get; set; }
            [Column(Name = "COMMAND_QUEUE_ID")] public Guid CommandQueueId { get; set; }
            [Column(Name = "COMMAND_TYPE")] public CommandType Type { get; set; }
            [Column(Name = "TARGET_OBJECT_ID")] public Guid TargetObjectId { get; set; }
            /// <summary>
            /// Holds UTC ticks. BirthTime rebuilds it with a zero offset, so times read back in UTC
            /// whatever offset they were given with.
            /// </summary>
            [Column(Name = "BIRTH_TIME")] public long BirthTicks { get; set; }
            [Column(Name = "USER_ID")] public Guid UserId { get; set; }
            [Column(Name = "EXECUTION_POLICY_ID")] public Guid ExecutionPolicyId { get; set; }
            [Column(Name = "COMPLETED")] public bool Completed { get; set; }
            [NotColumn] public DateTimeOffset BirthTime => new DateTimeOffset(BirthTicks, TimeSpan.Zero);
            [NotColumn] public bool LoadedWithArguments { get; set; }
            /// <summary>
            /// Starts as an empty array, so a command read without arguments has none rather than
            /// null.
            /// </summary>
            [NotColumn] public IReadOnlyList<ICommandArgument> Arguments { get; set; } = Array.Empty<ICommandArgument>();
        }

        [Table(Name = "EXEC_COMMAND_ARGUMENTS")]
        private class ExecArgument : ICommandArgument
        {
            [Column(Name = "ID"), PrimaryKey, Identity] public long Id { get; set; }
            [Column(Name = "COMMAND_ID")] public Guid CommandId { get; set; }
            [Column(Name = "ARGUMENT_TYPE")] public CommandArgumentType Type { get; set; }
            [Column(Name = "VALUE")] public string Text { get; set; }
            [Column(Name = "VALUE_TYPE")] public string ValueType { get; set; }
            /// <summary>
            /// Decoded again on every read; the result is not cached.
            /// </summary>
            [NotColumn] public object Value => Decode(Text, ValueType);
        }

        [Table(Name = "EXEC_STATES")]
        private class ExecState : IExecutionStateRecord
        {
            [Column(Name = "ID"), PrimaryKey, Identity] public long Id { get; set; }
            [Column(Name = "COMMAND_ID")] public Guid CommandId { get; set; }
            /// <summary>
            /// UTC ticks, like BIRTH_TIME.
            /// </summary>
            [Column(Name = "TIMESTAMP")] public long Ticks { get; set; }
            [Column(Name = "STATE")] public CommandResultEx State { get; set; }
            [Column(Name = "REASON")] public CommandStateReason Reason { get; set; }
            [NotColumn] public DateTimeOffset Timestamp => new DateTimeOffset(Ticks, TimeSpan.Zero);
            [NotColumn] public bool LoadedWithValues { get; set; }
            [NotColumn] public IReadOnlyList<IResultValue> Values { get; set; } = Array.Empty<IResultValue>();
        }

        [Table(Name = "EXEC_STATE_VALUES")]
        private class ExecStateValue : IResultValue
        {
            [Column(Name = "ID"), PrimaryKey, Identity] public long Id { get; set; }
            [Column(Name = "STATE_ID")] public long StateId { get; set; }
            [Column(Name = "RESULT_TYPE")] public ResultArgType Type { get; set; }
            [Column(Name = "VALUE")] public string Text { get; set; }
            [Column(Name = "VALUE_TYPE")] public string ValueType { get; set; }
            /// <summary>
            /// Not stored in the table. GetExecutionStatesAsync copies it, along with Timestamp,
            /// from the owning state.
            /// </summary>
            [NotColumn] public Guid CommandId { get; set; }
            [NotColumn] public DateTimeOffset Timestamp { get; set; }
            [NotColumn] public object Value => Decode(Text, ValueType);
        }

        [Table(Name = "EXEC_POLICIES")]
        private class ExecPolicy : ICommandPolicyRecord
        {
            [Column(Name = "POLICY_ID"), PrimaryKey] public Guid Id { get; set; }
            [Column(Name = "NAME")] public string Name { get; set; }
            [Column(Name = "MAX_DURATION")] public int MaxDuration { get; set; }
            [Column(Name = "MAX_TRY_COUNT")] public int MaxTryCount { get; set; }
            [Column(Name = "RETRY_DELAY")] public int RetryDelay { get; set; }
            [Column(Name = "PRIORITY")] public ExecutionPriority Priority { get; set; }
            [NotColumn] public IReadOnlyList<ICommandRecord> Commands { get; set; } = Array.Empty<ICommandRecord>();
        }

        #endregion
    }
}
