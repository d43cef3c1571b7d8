using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Events;
using CommandsCompletedEventArgs = Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs;

namespace Valnevia.Services.CommandManager
{
    /// <summary>
    /// Queues, cancels and checks commands, and reports completion and state changes for sets of
    /// commands.
    /// </summary>
    public interface ICommandManager
    {
        void CancelCommand(int id);
        
        /// <summary>
        /// Queues the command for execution; the result says whether it was taken.
        /// </summary>
        bool PushCommand (IObjectCommand command);

        /// <summary>
        /// Проверяет можно ли выполнять команду. Если команду нельзя выполнить возвращает false и изменяет состояние команды соответственно
        /// </summary>
        bool CanExecute(IObjectCommand command);

        /// <summary>
        /// Returns the commands of the given user limited to the listed types.
        /// </summary>
        IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types);

        /// <summary>
        /// Команда завершена (*.Complete)
        /// </summary>
        event EventHandler<CommandsCompletedEventArgs>? CommandsCompleted;
        
        /// <summary>
        /// Изменение состояния команд
        /// </summary>
        event EventHandler<CommandsStateChangedEventArgs>? CommandsStateChanged;
    }
}
