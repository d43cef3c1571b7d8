using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.ViewModel.Base.Devices;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.ViewModel.Command
{
    /// <summary>
    /// The commands panel: every command started on a device (read, write, time, relay, firmware,
    /// profiles) with its progress, state and cancel, and the panel's own commands on the selected
    /// devices.
    /// </summary>
    public class CommandsViewModel : ViewModelBase
    {
        private readonly ISwiftCore _core;
        private readonly StateViewModel _state;
        private RelayCommand _synchronizeTimeCommand;
        private RelayCommand<object> _setTimeCommand;
        private RelayCommand<object> _reconnectRelayCommand;
        private RelayCommand<object> _updateFirmwareCommand;
        private RelayCommand _cancelAllCommand;
        private RelayCommand _clearCompletedCommand;

        internal CommandsViewModel(ISwiftCore core, StateViewModel state = null)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _state = state;
            Commands = new ObservableCollection<CommandViewModel>();
        }

        public ObservableCollection<CommandViewModel> Commands { get; }

        /// <summary>The mean progress of the commands running.</summary>
        public double Progress
        {
            get
            {
                var running = Commands.Where(c => c.IsRunning).ToArray();
                return running.Length == 0 ? 0 : running.Average(c => c.Progress);
            }
        }

        public ICommand SynchronizeTimeCommand => _synchronizeTimeCommand ??
            (_synchronizeTimeCommand = new RelayCommand(() => ForSelected(SynchronizeTime), HasSelected));

        /// <summary>The parameter is the time until which the device's time correction is off (none: until set from the PC).</summary>
        public ICommand SetTimeCommand => _setTimeCommand ??
            (_setTimeCommand = new RelayCommand<object>(time => ForSelected(d => SetTime(d, time as DateTime?)), _ => HasSelected()));

        /// <summary>The parameter tells whether the relay is connected by force.</summary>
        public ICommand ReconnectRelayCommand => _reconnectRelayCommand ??
            (_reconnectRelayCommand = new RelayCommand<object>(force => ForSelectedMeters(m => ReconnectRelay(m.PowerManagement.Relays.MasterRelay, Convert.ToBoolean(force ?? false))),
                _ => SelectedDevices().OfType<MeterDevice>().Any()));

        /// <summary>The parameter is the module to update (the meter when none); the file is asked for.</summary>
        public ICommand UpdateFirmwareCommand => _updateFirmwareCommand ??
            (_updateFirmwareCommand = new RelayCommand<object>(UpdateFirmwareFromFile, _ => HasSelected()));

        public ICommand CancelAllCommand => _cancelAllCommand ??
            (_cancelAllCommand = new RelayCommand(CancelAll));

        public ICommand ClearCompletedCommand => _clearCompletedCommand ??
            (_clearCompletedCommand = new RelayCommand(ClearCompleted));

        internal void ReadParameters(Device device, IEnumerable<ParameterAddress> parameters) =>
            Add(new ReadCommandViewModel(_core, device, parameters.ToArray(), Delete));

        internal void WriteParameters(Device device, IEnumerable<ParameterAddress> parameters) =>
            Add(new WriteCommandViewModel(_core, device, parameters.ToArray(), Delete));

        internal void CleanProfile(Device device, IEnumerable<ParameterAddress> profiles) =>
            Add(new CleanProfilesCommandViewModel(_core, device, profiles.ToArray(), Delete));

        internal void SetTime(Device device, DateTime? time) =>
            Add(new SetTimeCommandViewModel(_core, device, Delete, time));

        internal void SynchronizeTime(Device device) =>
            Add(new SynchronizeTimeCommandViewModel(_core, device, Delete));

        internal void ReconnectRelay(RelayModule relay, bool force) =>
            Add(new ReconnectRelayCommandViewModel(_core, relay, Delete, force));

        internal void UpdateFirmware(Device device, byte[] firmware, Module module) =>
            Add(new UpdateFirmwareViewModel(_core, device, Delete, firmware, module));

        /// <summary>Reads the firmware file and starts its update on each selected device.</summary>
        internal void UpdateFirmware(string fileName, Module module)
        {
            var firmware = File.ReadAllBytes(fileName);
            ForSelected(d => UpdateFirmware(d, firmware, module));
        }

        internal void CancelAll()
        {
            foreach (var command in Commands.ToArray())
                command.Cancel();
        }

        internal void ClearCompleted()
        {
            foreach (var command in Commands.Where(c => !c.IsRunning).ToArray())
                Delete(command);
        }

        private void UpdateFirmwareFromFile(object module)
        {
            try
            {
                var file = Service.OpenFileDialogService(Valnevia.Swift.Strings.Properties.Resources.FirmwareFilesFilters);
                if (file.Confirmed)
                    UpdateFirmware(file.FileName, module is Module m ? m : Module.Meter);
            }
            catch (Exception e)
            {
                Service.ShowError(e.Message);
            }
        }

        private void Add(CommandViewModel command)
        {
            command.StateChanged += OnCommandStateChanged;
            Commands.Add(command);
            OnCommandStateChanged(command, EventArgs.Empty);
        }

        private void Delete(CommandViewModel command)
        {
            command.StateChanged -= OnCommandStateChanged;
            Commands.Remove(command);
            OnCommandStateChanged(command, EventArgs.Empty);
        }

        private void OnCommandStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Progress));
        }

        private IEnumerable<Device> SelectedDevices() =>
            _state?.SelectedItems.OfType<DeviceViewModel>().Select(d => d.GetObject()).OfType<Device>() ?? Enumerable.Empty<Device>();

        private bool HasSelected() => SelectedDevices().Any();

        private void ForSelected(Action<Device> start)
        {
            foreach (var device in SelectedDevices().ToArray())
                start(device);
        }

        private void ForSelectedMeters(Action<MeterDevice> start)
        {
            foreach (var meter in SelectedDevices().OfType<MeterDevice>().ToArray())
                start(meter);
        }
    }
}
