/*
 * Wraps a running command for display. On each Changed event it copies the command's state,
 * progress and message and raises property notifications for them. Its cancel command signals the
 * command's cancellation token and asks the owner to remove this entry.
 */
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.ViewModel.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class CommandViewModel : ObservableObject
    {
        /// <summary>
        /// Created lazily the first time CancelCommand is read.
        /// </summary>
        private RelayCommand? _cancelCommand;
        private bool _wasCanceled = false;

        public CommandViewModel(INigthjarCommand command)
        {
            DeviceName = command.Type.ToString() + " " + command.DeviceId.Mac;
            Command = command;
            Command.Changed += OnCommandChanged;
            // Until the first Changed event, Message, Progress and State keep their defaults; only
            // SummaryMessage is filled from the command here.
            SummaryMessage = $"{command.State} {command.Message}";
        }

        public INigthjarCommand Command { get; }

        public string DeviceName { get; }

        public string Message { get; private set; }

        public double Progress { get; private set; }

        public CommandState State { get; private set; }

        public string SummaryMessage { get; private set; }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel, CanCancel));
            }
        }

        void Cancel()
        {
            Command.CancellationTokenSource.Cancel();
            // Once this flag is set, CanCancel returns false.
            _wasCanceled = true;
            UserWantRemoveCommand?.Invoke(this, this);
        }

        bool CanCancel()
        {
            return !_wasCanceled;
        }


        internal event EventHandler<CommandViewModel> UserWantRemoveCommand; 

        /// <summary>
        /// The properties have private setters without notification, so each one is raised
        /// explicitly after all four values have been updated.
        /// </summary>
        void OnCommandChanged(object? sender, INigthjarCommand e)
        {
            Message = e.Message;
            Progress = e.Progress;
            State = e.State;
            SummaryMessage = $"{e.State} {e.Message}";

            OnPropertyChanged(nameof(Message));
            OnPropertyChanged(nameof(Progress));
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(SummaryMessage));
        }
    }
}
