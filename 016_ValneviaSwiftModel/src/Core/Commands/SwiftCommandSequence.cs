/*
 * Runs a list of device commands one after another. Each entry is either a ready command or a
 * generator that builds its command from the sequence and the command that finished before it.
 * Entries are added while the sequence is still Waiting, and Run then starts the first one. Each
 * completion decides whether to move on, to stop on error, or to jump to the end on cancellation
 * or timeout. State, Progress and Status are derived from the index of the current entry, and
 * every change is reported to one state handler with the sequence itself as the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.Objects;
using Valnevia.Services.CommandManager;
using Valnevia.Swift.Strings.Properties;
using NLog;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftCommandSequence<T> : SwiftCommandSequenceBase
    {
        private readonly ICommandManager _manager;
        private readonly List<CommandItem> _commands;

        /// <summary>
        /// Is -1 before Run, and equals the entry count once all entries have run or the sequence
        /// ended on cancel or timeout.
        /// </summary>
        private int _commandIndex;
        /// <summary>
        /// Set when a command ends in Error; State then reports that command's own state.
        /// </summary>
        private bool _stopped;

        public SwiftCommandSequence(Device device, Action<ISwiftCommand> stateHandler, ICommandManager manager)
        {
            Device = device ?? throw new ArgumentNullException("device");
            _manager = manager ?? throw new ArgumentNullException("manager");
            StateHandler = stateHandler ?? throw new ArgumentNullException("stateHandler");
            _commands = new List<CommandItem>();
            _commandIndex = -1;
        }

        public SwiftCommandSequence<T> Add(SwiftCommand command)
        {
            if (State != CommandResult.Waiting)
            {
                throw new InvalidOperationException(Resources.ModifingExecutedCommandSequence);
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            _commands.Add(new CommandItem(command));
            // The command's updates go to the sequence, which reports itself to the outer handler
            // instead.
            command.SetStateHandler(OnInternalCommandStateChanged);

            return this;
        }

        public SwiftCommandSequence<T> Add(Func<SwiftCommandSequence<T>, ISwiftCommand, SwiftCommand> commandGenerator)
        {
            if (State != CommandResult.Waiting)
            {
                throw new InvalidOperationException(Resources.ModifingExecutedCommandSequence);
            }
            if (commandGenerator == null)
            {
                throw new ArgumentNullException("commandGenerator");
            }

            // Generator entries get their handler only when they are built in RunNextCommand.
            _commands.Add(new CommandItem(commandGenerator));

            return this;
        }

        internal void Run()
        {
            if (State != CommandResult.Waiting)
            {
                throw new InvalidOperationException(Resources.CommandSequenceAlreadyExecuted);
            }
            // With the index at -1, this starts the first entry and notifies the handler.
            OnInternalCommandStateChanged(null);
        }

        public override Device Device { get; }

        public override int Id => _commands[0].Command.Id;

        public override double Progress
        {
            get
            {
                if (_commandIndex < 0)
                {
                    return 0;
                }
                if (_commandIndex >= _commands.Count)
                {
                    return 1;
                }

                // Each entry counts as an equal share: at entry 1 of 4, with the current command
                // at 0.5, progress is 1/4 + 0.5/4 = 0.375.
                double progress = _commandIndex;
                progress /= _commands.Count;

                if (_commands[_commandIndex].Command != null)
                {
                    progress += _commands[_commandIndex].Command.Progress / _commands.Count;
                }
                return progress;
            }
        }

        public override CommandResult State
        {
            get
            {
                if (_commandIndex < 0)
                {
                    return CommandResult.Waiting;
                }

                if (_commandIndex >= _commands.Count)
                {
                    return CommandResult.Ready;
                }

                // Checked before cancellation, so a failed command's state wins over Cancelled.
                if (_stopped)
                {
                    return _commands[_commandIndex].Command.State;
                }

                if (IsCanceled)
                {
                    return CommandResult.Cancelled;
                }

                return CommandResult.Processing;
            }
        }

        public override string Status
        {
            get
            {
                if (_commandIndex < 0 || _commandIndex >= _commands.Count)
                {
                    return string.Empty;
                }

                return _commands[_commandIndex].Command?.Status;
            }
        }

        public override VELRENIA.Model.DLMS.CommandSerializer.CommandType Type => VELRENIA.Model.DLMS.CommandSerializer.CommandType.None;

        public T UserData { get; set; }

        private void OnInternalCommandStateChanged(ISwiftCommand command)
        {
            // Only the first call, from Run, starts a command; later calls from running commands
            // just forward the notification.
            if (_commandIndex < 0)
            {
                RunNextCommand();
            }
            StateHandler(this);
        }

        private void Stop(bool complete)
        {
            if (complete)
            {
                // Moving the index past the end makes State read Ready and Progress read 1.
                _commandIndex = _commands.Count;
            }
            else
            {
                _stopped = true;
            }
        }

        private void RunNextCommand(ISwiftCommand previousCommand = null)
        {
            // The index advances even when nothing runs, so after the last entry it equals the
            // count.
            _commandIndex++;
            if (_commandIndex >= _commands.Count || _stopped)
            {
                return;
            }
            if (IsCanceled)
            {
                return;
            }

            var item = _commands[_commandIndex];
            var command = GetCommand(item, previousCommand);
            // A generator that returns null skips its entry; the next generator still receives the
            // last command that actually ran.
            if (command == null)
            {
                RunNextCommand(previousCommand);
                return;
            }

            command.IsPartOfSequence = true;
            command.SetStateHandler(OnInternalCommandStateChanged);
            // Its completion drives the next step through OnCommandCompleted.
            command.Completed += OnCommandCompleted;
            command.RunAsync();
        }

        private void OnCommandCompleted(object sender, TypedEventArgs<SwiftCommand> e)
        {
            switch (e.Source.State)
            {
                case CommandResult.Error:
                    Stop(false);
                    break;
                case CommandResult.Cancelled:
                case CommandResult.Timeout:
                    Stop(true);
                    break;
                default:
                    // Any other final state, such as Ready, moves on and passes the finished
                    // command to the next generator.
                    RunNextCommand(e.Source);
                    break;
            }
            StateHandler(this);
        }

        private SwiftCommand GetCommand(CommandItem commandItem, ISwiftCommand previousCommand = null)
        {
            if (commandItem.Command != null)
            {
                return commandItem.Command;
            }

            // Generated only once; the command is cached on the entry, so a later call returns the
            // same instance.
            commandItem.Command = commandItem.CommandGenerator(this, previousCommand);
            return commandItem.Command;
        }

        private class CommandItem
        {
            public Func<SwiftCommandSequence<T>, ISwiftCommand, SwiftCommand> CommandGenerator;
            public SwiftCommand Command;

            public CommandItem(SwiftCommand command)
            {
                Command = command ?? throw new ArgumentNullException("command");
            }

            public CommandItem(Func<SwiftCommandSequence<T>, ISwiftCommand, SwiftCommand> commandGenerator)
            {
                CommandGenerator = commandGenerator ?? throw new ArgumentNullException("commandGenerator");
            }
        }

        private Action<ISwiftCommand> StateHandler { get; }
    }
}
