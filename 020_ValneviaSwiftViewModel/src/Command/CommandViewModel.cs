using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Commands;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.ViewModel.Command
{
    /// <summary>
    /// A command of the commands panel: the core's command started by the derived class, its
    /// progress, status and state as the core reports them, its cancel and its removal from the
    /// panel once it has ended.
    /// </summary>
    public abstract class CommandViewModel : ViewModelBase
    {
        private readonly ISwiftCore _core;
        private readonly Action<CommandViewModel> _deleteCommand;
        private ISwiftCommand _command;
        private RelayCommand _cancelCommand;
        private RelayCommand _deleteCommandCommand;

        protected CommandViewModel(ISwiftCore core, Device device, Action<CommandViewModel> deleteCommand)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            Device = device ?? throw new ArgumentNullException(nameof(device));
            _deleteCommand = deleteCommand ?? throw new ArgumentNullException(nameof(deleteCommand));
        }

        public Device Device { get; }

        public string DeviceName => Device.NameOrAddress();

        /// <summary>The kind of the command (its DlmsCosem command element).</summary>
        public string Name => _command == null ? string.Empty : Describe(_command.Type);

        public double Progress => _command?.Progress ?? 0;

        public string Status => _command?.Status;

        public CommandResult State => _command?.State ?? CommandResult.Waiting;

        /// <summary>Queued or running: it can be cancelled, not removed.</summary>
        public bool IsRunning => !IsFinished(State);

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel, () => IsRunning));

        public ICommand DeleteCommand => _deleteCommandCommand ?? (_deleteCommandCommand = new RelayCommand(() => _deleteCommand(this), () => !IsRunning));

        internal void Cancel()
        {
            if (_command != null && IsRunning)
                _core.Cancel(_command);
        }

        /// <summary>Takes the command the core started for this view model.</summary>
        protected void Init(ISwiftCommand command)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            NotifyState();
        }

        /// <summary>The core's state handler: called on the command's progress and on its end.</summary>
        protected void StateHandler(ISwiftCommand command)
        {
            // The core may report before Init has the command (a command started synchronously).
            if (_command == null)
                _command = command;
            NotifyState();
        }

        internal static bool IsFinished(CommandResult state) =>
            state != CommandResult.Waiting && state != CommandResult.Processing && state != CommandResult.Enqueueing &&
            state != CommandResult.Unknown && state != CommandResult.ExecutingUnconfirmed;

        private void NotifyState()
        {
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Progress));
            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged(nameof(IsRunning));
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised on each report of the core (the panel updates its totals).</summary>
        internal event EventHandler StateChanged;

        private static string Describe(Enum value) =>
            value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}
