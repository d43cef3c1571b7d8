using System.Runtime.CompilerServices;
using Valnevia.Commands;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Events;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Commands
{
    /// <summary>
    /// Command contract; INotifyCompletion lets a command be awaited until it completes.
    /// </summary>
    public interface IObjectCommand : INotifyCompletion
    {
        /// <summary>
        /// Finishes the command and raises Completed; whether repeated calls raise it again is up
        /// to the implementation.
        /// </summary>
        void Complete();
        /// <summary>
        /// Progress is expected between 0.0 and 1.0; terminal results may override it to 1.0.
        /// </summary>
        void SetState(double progress, string state, CommandResult commandResult);
        /// <summary>
        /// Same as SetState but raises no StateChanged, for updates that should not be reported.
        /// </summary>
        void SetStateSilent(double progress, string state, CommandResult commandResult);
        
        /// <summary>
        /// Идентификатор команды.
        /// </summary>
        int Id { get; }
        
        /// <summary>
        /// Id объекта, для которого была создана команда
        /// </summary>
        int ObjectId { get; }
        
        /// <summary>
        /// Дополнительные данные команды, задаются при создании команды.
        /// </summary>
        IObjectCommandData CommandData { get; }
        
        /// <summary>
        /// Результат выполнения команды. Если команда не завершилась - Unkown.
        /// </summary>
        CommandResult Result { get; }

        /// <summary>
        /// Результат выолнения команды. Задает агент перед завершением команды.
        /// </summary>
        IObjectCommandData ResultData { get; }

        /// <summary>
        /// Строка с информацией о выполнении команды или результате команды.
        /// </summary>
        string State { get; }

        /// <summary>
        /// Тип команды.
        /// </summary>
        CommandType Type { get; }

        /// <summary>
        /// Период команды
        /// </summary>
        int Period { get; }

        /// <summary>
        /// Исполнение команды в процентах от 0.0 до 1.0. Если команда не исполняется - 0. Если команда завершена - 1
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// Команда завершена
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        /// Приоритет выполения команды.
        /// </summary>
        ExecutionPriority Priority { get; }

        /// <summary>
        /// Изменение состояния команды (Progress/State/Result )
        /// </summary>
        event EventHandler<ObjectCommandStateChangedEventArgs>? StateChanged;

        /// <summary>
        /// Команда завершена (Result )
        /// </summary>
        event EventHandler<ObjectCommandCompleteEventArgs>? Completed;
    }
}
