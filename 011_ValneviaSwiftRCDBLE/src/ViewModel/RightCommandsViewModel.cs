/*
 * Keeps the list of commands shown in the side panel. Each command the core starts gets a
 * CommandViewModel, added on the dispatcher. It is removed when its command succeeds or is
 * canceled, while a failed command stays until the user dismisses it or cancels all.
 * HaveAnyCommands follows whether the list is non-empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class RightCommandsViewModel : ObservableObject
    {
        private readonly Core _core;

        private RelayCommand _cancelAllCommand;
        public RightCommandsViewModel(Core core)
        {
            _core = core;
            Commands = new ObservableCollection<CommandViewModel>();
            Commands.CollectionChanged += Commands_CollectionChanged;
            _core.CommandRunned += OnCommandRunned;
        }

        public ObservableCollection<CommandViewModel> Commands { get; }
        public bool HaveAnyCommands { get; private set; }
        /// <summary>
        /// The command object is created on first access and reused afterwards.
        /// </summary>
        public RelayCommand CancelAllCommand => _cancelAllCommand ?? (_cancelAllCommand = new RelayCommand(CancelAll));

        private void OnCommandRunned(object sender, INigthjarCommand e)
        {
            // The state handler is attached at once, while the view model is added later on the
            // dispatcher.
            e.Changed += OnCommandChanged;
            DispatcherHelper.Instance.RunAsync(() =>
            {
                var commandVm = new CommandViewModel(e);
                commandVm.UserWantRemoveCommand += CommandVm_UserWantRemoveCommand;
                Commands.Add(commandVm);
            }).FireAndForget();
        }

        private void OnCommandChanged(object sender, INigthjarCommand e)
        {
            switch (e.State)
            {
                case CommandState.Success:
                case CommandState.Canceled:
                    DispatcherHelper.Instance.RunAsync(() =>
                    {
                        // Matches by command reference; if no view model is found, nothing
                        // happens.
                        var commandVm = Commands.FirstOrDefault(x => x.Command == e);
                        if (commandVm is null)
                            return;

                        Commands.Remove(commandVm);
                    }).FireAndForget();
                    break;
            }
        }

        private void CommandVm_UserWantRemoveCommand(object sender, CommandViewModel e)
        {
            // Only failed commands can be dismissed; requests for any other state are ignored.
            if (e.Command.State != CommandState.Error)
                return;

            DispatcherHelper.Instance.RunAsync(() =>
            {
                Commands.Remove(e);
            }).FireAndForget();
        }

        private void CancelAll()
        {
            // A snapshot is used because failed items are removed from Commands inside the loop.
            var copyList = Commands.ToArray();

            foreach (var vm in copyList)
            {
                if (vm.Command.State == CommandState.Error)
                {
                    Commands.Remove(vm); //Закрываем окно с ошибкой при отмене
                    continue;
                }
                // Commands that have not failed are only canceled here; they leave the list later,
                // when OnCommandChanged sees the Canceled state.
                vm.CancelCommand.Execute(null);
            }
        }

        private void Commands_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // HaveAnyCommands has a plain setter, so every add or remove recomputes it and raises
            // the notification by hand.
            HaveAnyCommands = Commands.Count > 0;
            OnPropertyChanged(nameof(HaveAnyCommands));
        }
    }
}
