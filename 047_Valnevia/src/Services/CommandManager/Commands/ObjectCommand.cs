using System.Runtime.CompilerServices;
using Valnevia.Commands;
using Valnevia.ResourceScheduler;
using Valnevia.Services.CommandManager.Events;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Commands
{
    /// <summary>
    /// Tracks one command sent to an object: progress, status text and result, raising StateChanged
    /// on updates and Completed when finished.
    /// </summary>
    public class ObjectCommand : Awaitable, IObjectCommand
    {
        private int _completed;
        public ObjectCommand(int id, int objectId, CommandType commandType, IObjectCommandData commandData, IObjectCommandData resultData, int period, ExecutionPriority priority)
        {
            Id = id;
            ObjectId = objectId;
            Type = commandType;
            CommandData = commandData;
            ResultData = resultData;
            Period = period;
            Priority = priority;
            Progress = 0;
            Result = CommandResult.Unkown;
            State = string.Empty;
            _completed = 0;
        }

        /// <summary>
        /// Идентификатор команды.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Id объекта, для которого была создана команда
        /// </summary>
        public int ObjectId { get; }

        /// <summary>
        /// Дополнительные данные команды, задаются при создании команды.
        /// </summary>
        public IObjectCommandData CommandData { get; }

        /// <summary>
        /// Результат выполнения команды. Если команда не завершилась - Unkown.
        /// </summary>
        public CommandResult Result { get; private set; }

        /// <summary>
        /// Результат выолнения команды. Задает агент перед завершением команды.
        /// </summary>
        public IObjectCommandData ResultData { get; }

        /// <summary>
        /// Строка с информацией о выполнении команды или результате команды.
        /// </summary>
        public string State { get; private set; }

        /// <summary>
        /// Тип команды.
        /// </summary>
        public CommandType Type { get; }

        /// <summary>
        /// Период команды
        /// </summary>
        public int Period { get; }

        /// <summary>
        /// Исполнение команды в процентах от 0.0 до 1.0. Если команда не исполняется - 0. Если команда завершена - 1
        /// </summary>
        public double Progress { get; private set; }

        /// <summary>
        /// Команда завершена
        /// </summary>
        public override bool IsCompleted
        {
            get
            {
                // Periodic commands count as completed unless still Executing; one-shot commands
                // also stay open while Unconfirmed or ExecutingUnconfirmed.
                if (Period > 0)
                {
                    return Result != CommandResult.Executing;
                }
                return Result != CommandResult.Executing && Result != CommandResult.Unconfirmed && Result != CommandResult.ExecutingUnconfirmed;
            }
        }

        /// <summary>
        /// Приоритет выполения команды.
        /// </summary>
        public ExecutionPriority Priority { get; }
        /// <summary>
        /// Изменение состояния команды (Progress/State/Result )
        /// </summary>
        public event EventHandler<ObjectCommandStateChangedEventArgs>? StateChanged;

        /// <summary>
        /// Команда завершена (Result )
        /// </summary>
        public event EventHandler<ObjectCommandCompleteEventArgs>? Completed;

        /// <summary>
        /// Команда завершить
        /// </summary>
        public override void Complete()
        {
            // One-shot commands complete only once: the CompareExchange lets only the first caller
            // through, so Completed fires once. Periodic commands may complete and raise Completed
            // on every call.
            if (Period > 0 || Interlocked.CompareExchange(ref _completed, 1, 0) == 0)
            {
                base.Complete();
                Completed?.Invoke(this, new ObjectCommandCompleteEventArgs(this));
            }
        }

        /// <summary>
        /// A refreshed one-shot command is pushed again (the next try), so it may complete again.
        /// </summary>
        public override void Refresh()
        {
            Interlocked.Exchange(ref _completed, 0);
            base.Refresh();
        }

        /// <summary>
        /// Установить состояние команды
        /// </summary>
        /// <param name="progress">прогресс выполнения - от 0.0 до 1.0</param>
        /// <param name="state">стрка состояния</param>
        /// <param name="commandResult">результат</param>
        public void SetState(double progress, string state, CommandResult commandResult)
        {
            SetStateInternal(progress, state, commandResult, notify: true);
        }

        /// <summary>
        /// Установить состояние команды без события изменения состояния
        /// </summary>
        /// <param name="progress">прогресс выполнения - от 0.0 до 1.0</param>
        /// <param name="state">стрка состояния</param>
        /// <param name="commandResult">результат</param>
        public void SetStateSilent(double progress, string state, CommandResult commandResult)
        {
            SetStateInternal(progress, state, commandResult, notify: false);
        }

        /// <summary>
        /// UnassignedId - для комманд с этим Id статус не изменяется
        /// </summary>
        public static int UnassignedId { get => -1; }

        private void NotifyStateChanged()
        {
            StateChanged?.Invoke(this, new ObjectCommandStateChangedEventArgs(this));
        }

        private void SetStateInternal(double progress, string state, CommandResult commandResult, bool notify)
        {
            // A null state is stored as an empty string, so State is never null.
            if (state == null)
            {
                state = string.Empty;
            }

            // Success, Failed, Unkown and NotSupport force Progress to 1.0 whatever was passed,
            // e.g. SetState(0.3, "", Failed) leaves Progress = 1.0.
            if (commandResult == CommandResult.Success || commandResult == CommandResult.Failed || commandResult == CommandResult.Unkown || commandResult == CommandResult.NotSupport)
            {
                Progress = CommandState.CompletedPercent;
            }
            else
            {
                Progress = progress;
            }
            State = state;
            Result = commandResult;
            // The silent variant updates the same fields but raises no StateChanged.
            if (notify)
                NotifyStateChanged();
        }
    }

    /// <summary>
    /// Shorthand helpers over IObjectCommand.
    /// </summary>
    public static class ObjectCommandExtentions
    {
        /// <summary>
        /// Marks the command Failed with the reason as its state string; Progress ends at 1.0 and
        /// StateChanged is raised.
        /// </summary>
        public static void Fail(this IObjectCommand command, string reason)
        {
            command.SetState(CommandState.CompletedPercent, reason, CommandResult.Failed);
        }
    }
}
