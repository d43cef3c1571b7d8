/*
 * Two implementations of ICommandStateResolver report a command's state. The live resolver builds
 * a fresh CommandState from its assigned IObjectCommand on every GetState call, and passes that
 * state to its single OnStateChanged delegate when NotifyStateChanged is called. The completed
 * resolver returns a fixed state given at construction and never raises change notifications.
 */
using System;

using Valnevia.Services.CommandManager.Commands;

namespace Valnevia.Commands.CommandsService
{
    /// <summary>
    /// Предоставляет состояние (прогресс) выполнения команды
    /// </summary>
    public class CommandStateResolver : ICommandStateResolver
    {
        /// <summary>
        /// Passes Guid.Empty as the packet id, for a command that was not started as part of a
        /// packet.
        /// </summary>
        public CommandStateResolver (Guid commandId) : this(commandId, Guid.Empty)
        {

        }

        public CommandStateResolver (Guid commandId, Guid commandPacketId)
        {
            IsCompleted = false;
            CommandId = commandId;
            CommandPacketId = commandPacketId;
        }


        /// <summary>
        /// Until Command is assigned, this returns NoData with 0 progress and no text; after that,
        /// result, progress and text come from the command on each call.
        /// </summary>
        public CommandState GetState()
            => Command == null? new(CommandId, CommandResult.NoData, 0, null) :
            new(CommandId, Command.Result, Command.Progress, Command.State);

        /// <summary>
        /// Оповещение об изменении состояния команды
        /// </summary>
        public void NotifyStateChanged ()
        {
            // Reading the delegate into a local first means the null check and the call use the
            // same delegate, even if the property is reassigned in between.
            OnCommandStateChanged? handler = OnStateChanged;
            if (handler != null) {
                CommandState commandState = GetState();
                handler(this, commandState);
            }
        }

        /// <summary>
        /// Команда завершена 
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Идентификатор команды 
        /// </summary>
        public Guid CommandId { get; }

        /// <summary>
        /// Идентификатор пакета команд
        /// </summary>
        public Guid CommandPacketId { get; }

        /// <summary>
        /// Выполняемая команда
        /// </summary>
        public IObjectCommand Command { get; set; }

        /// <summary>
        /// Holds a single delegate; assigning it replaces any earlier handler rather than adding
        /// one.
        /// </summary>
        public OnCommandStateChanged OnStateChanged { get; set; }
    }

    /// <summary>
    /// Used for commands that are already finished, such as those restored from storage that are
    /// not run again.
    /// </summary>
    internal class CompletedCommandStateResolver : ICommandStateResolver
    {
        private readonly CommandState _commandState;


        public CompletedCommandStateResolver(Guid commandId, Guid commandPacketId, CommandState commandState)
        {
            IsCompleted = true;
            CommandId = commandId;
            CommandPacketId = commandPacketId;
            // The state is required, because GetState returns it unchanged for the whole life of
            // the resolver.
            _commandState = commandState ?? throw new ArgumentNullException(nameof(commandState));
        }


        public CommandState GetState() => _commandState;

        public bool IsCompleted { get; }
        public Guid CommandId { get; }
        public Guid CommandPacketId { get; }

        /// <summary>
        /// A finished command's state never changes, so this getter always returns null and the
        /// setter discards the value.
        /// </summary>
        public OnCommandStateChanged OnStateChanged
        {
            get { return null; }
            set { }
        }
    }
}
