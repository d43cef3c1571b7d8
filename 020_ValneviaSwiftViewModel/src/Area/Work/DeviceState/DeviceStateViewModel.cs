/*
 * Shows a tab listing state records for the selected meter devices, and can request a read of four
 * fixed state parameters. Selection changes and parameter change events mark devices as changed
 * and start a 300 ms one-shot timer. The timer callback compares the selection with the last
 * processed set, subscribes newly selected devices and unsubscribes removed ones. It then rebuilds
 * the rows of changed devices and keeps the rows of unchanged ones. The pending-changes set is
 * shared between the event handlers and the timer callback under a lock; hiding the tab drops a
 * pending timer, and showing it schedules processing again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using Grid;

using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Base.Managers;
using Valnevia.Swift.ViewModel.Command;

using VELRENIA.Model;

namespace Valnevia.Swift.ViewModel.Area.Work.DeviceState
{
    public class DeviceStateViewModel : TabViewModel
    {
        private readonly StateViewModel _state;
        private readonly CommandsViewModel _commands;
        private readonly MainViewModel _mainVm;

        /// <summary>
        /// Devices seen by the last processing pass; replaced wholesale on each pass and compared
        /// with the current selection to find added and removed devices.
        /// </summary>
        private HashSet<DeviceViewModel> _devices;
        /// <summary>
        /// Devices whose rows must be rebuilt; also used as its own lock object, since both the
        /// state change handlers and the timer callback modify it.
        /// </summary>
        private readonly HashSet<DeviceViewModel> _hasChanges;

        /// <summary>
        /// One-shot debounce timer; each new request disposes the previous one, so only the latest
        /// request fires.
        /// </summary>
        private Timer _processingTimer;
        /// <summary>
        /// Set while a pass runs; a timer that fires during a pass reschedules itself instead of
        /// running at the same time.
        /// </summary>
        private volatile bool _processing;

        /// <summary>
        /// Current table rows; each rebuild replaces the whole list instead of editing it in place,
        /// and Records exposes it.
        /// </summary>
        private List<DeviceStateRecordViewModel> _records;
        private UIRelayCommand _readCommand;

        private readonly DeviceStateParser _parser;



        /// <summary>
        /// Subscribes to selection changes, and Cleanup removes that handler. The state description
        /// parser is loaded once here and shared by all rebuilds.
        /// </summary>
        internal DeviceStateViewModel(StateViewModel state, CommandsViewModel commands, MainViewModel mainVm)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _state.ChangedSelectedItems += OnSelectionChanged;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _mainVm = mainVm ?? throw new ArgumentNullException(nameof(mainVm));

            _devices = new HashSet<DeviceViewModel>();
            _hasChanges = new HashSet<DeviceViewModel>();
            _records = new List<DeviceStateRecordViewModel>();

            _parser = CreateParser();
        }



        #region TabViewModel

        /// <summary>
        /// Disposing the timer cancels a pending pass; devices already marked stay in the pending
        /// set and are handled after Show schedules a new pass.
        /// </summary>
        public override void Hide()
        {
            if (_processingTimer != null)
            {
                _processingTimer.Dispose();
                _processingTimer = null;
            }
        }

        public override void Show() => DelayProcessing();

        public override void Cleanup()
        {
            _state.ChangedSelectedItems -= OnSelectionChanged;
            base.Cleanup();
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created on first access and bound to Ctrl+R.
        /// </summary>
        public ICommand ReadCommand => _readCommand ?? (_readCommand =
            new UIRelayCommand(Read, Key.R, ModifierKeys.Control));

        #endregion

        public IEnumerable<DeviceStateRecordViewModel> Records => _records;



        #region Tab is visible

        /// <summary>
        /// The tab is visible when at least one selected item is a device view model whose object
        /// is a MeterDevice.
        /// </summary>
        protected override bool CalculateTabIsVisible() => _state.SelectedItems
            .Any(i => (i as DeviceViewModel)?.GetObject() is MeterDevice);

        #endregion


        #region Commands

        /// <summary>
        /// Sends the same fixed list of four parameter addresses to the command layer once for each
        /// selected meter device.
        /// </summary>
        private void Read()
        {
            IEnumerable<ParameterAddress> parametersList = GetParamsList();

            foreach (var device in _state.SelectedItems
                                         .Where(si => (si as DeviceViewModel)?.GetObject() is MeterDevice)
                                         .Select(si => si.GetObject())
                                         .Cast<MeterDevice>())
            {
                _commands.ReadParameters(device, parametersList);
            }
        }
        private IEnumerable<ParameterAddress> GetParamsList()
        {
            return new ParameterAddress[]
            {
                ParameterFactory.Create("CID=1;LN=1.0.96.244.0.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=1.0.96.243.0.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=0.0.96.8.0.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=0.0.96.8.129.255;Att=2")
            };
        }

        #endregion


        #region Changes

        /// <summary>
        /// Visibility is raised again first because the selection may have added or removed meters;
        /// processing is scheduled only when the tab is both visible and selected.
        /// </summary>
        private void OnSelectionChanged()
        {
            RaisePropertyChanged(() => IsVisible);
            if (IsVisible && IsSelected)
            {
                DelayProcessing();
            }
        }

        /// <summary>
        /// Restarts the 300 ms wait, so a burst of selection or state changes produces one pass,
        /// 300 ms after the last of them.
        /// </summary>
        private void DelayProcessing()
        {
            if (_processingTimer != null)
            {
                _processingTimer.Dispose();
            }

            _processingTimer = new Timer(ProcessChanges, null, 300, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It clears the timer field first, so a later
        /// DelayProcessing creates a fresh timer. Example: if the selection was {A,B} and is now
        /// {B,C}, newDevices is {C}, removedDevices is {A}, and _devices becomes {B,C}.
        /// </summary>
        private void ProcessChanges(object state)
        {
            if (_processingTimer != null)
            {
                _processingTimer.Dispose();
            }
            _processingTimer = null;

            if (_processing)
            {
                DelayProcessing();
                return;
            }
            _processing = true;

            try
            {
                DeviceViewModel[] selectedDevices = SelectedDevices().ToArray();
                DeviceViewModel[] newDevices = selectedDevices.Where(d => !_devices.Contains(d)).ToArray();
                DeviceViewModel[] removedDevices = _devices.Where(d => !selectedDevices.Contains(d)).ToArray();

                // Updated before ProcessChangesInStates can return early, so a device is not
                // reported as new twice even while the tab is hidden.
                _devices = new HashSet<DeviceViewModel>(selectedDevices);

                ProcessChangesInStates(selectedDevices, newDevices, removedDevices);
            }
            finally
            {
                // Reset in finally, so an exception during a pass does not block every later pass.
                _processing = false;
            }
        }

        /// <summary>
        /// New devices are subscribed and marked changed so their rows get built; removed devices
        /// are unsubscribed and dropped. The snapshot and clear happen inside the lock, so a change
        /// marked meanwhile is kept for the next pass, and UpdateRecords runs outside the lock.
        /// </summary>
        private void ProcessChangesInStates(DeviceViewModel[] selectedDevices, DeviceViewModel[] newDevices,
                                            DeviceViewModel[] removedDevices)
        {
            DeviceViewModel[] hasChanges = null;
            lock (_hasChanges)
            {
                foreach (DeviceViewModel deviceVm in newDevices)
                {
                    SubscribeOnChanges(deviceVm);
                    _hasChanges.Add(deviceVm);
                }

                foreach (DeviceViewModel deviceVm in removedDevices)
                {
                    UnsubscribeOnChanges(deviceVm);
                    _hasChanges.Remove(deviceVm);
                }

                // With nothing pending and nothing removed, the table already matches the
                // selection; removals alone still force a rebuild so their rows disappear.
                if (!_hasChanges.Any() && !removedDevices.Any())
                {
                    return;
                }

                // While the tab is hidden or not selected, pending devices stay in the set and are
                // rebuilt on a later pass.
                if (!IsSelected || !IsVisible)
                {
                    return;
                }

                hasChanges = _hasChanges.ToArray();
                _hasChanges.Clear();
            }
            UpdateRecords(selectedDevices, hasChanges);
        }

        /// <summary>
        /// Keeps the rows of devices that are still selected and unchanged, then appends new rows
        /// for each changed device in this order: working time, time after energy reset, one row
        /// per set status bit, one row per set hardware bit.
        /// </summary>
        private void UpdateRecords(DeviceViewModel[] selectedDevices, DeviceViewModel[] hasChanges)
        {
            var newRecords = _records
                            .Where(r => selectedDevices.Contains(r.Device) && !hasChanges.Contains(r.Device))
                            .ToList();

            foreach (DeviceViewModel deviceVm in hasChanges)
            {
                var device = (MeterDevice)deviceVm.GetObject();

                AddWorkingTime(newRecords, deviceVm, device);
                AddTimeAfterEnergyReset(newRecords, deviceVm, device);
                AddStatusRegister(newRecords, deviceVm, device);
                AddHardwareFailuresRegister(newRecords, deviceVm, device);

                // A device with both registers at zero gets a single no-errors row with an empty
                // value.
                if (device.State.HardwareFailuresRegister.Value == 0 && device.State.StatusRegister.Value == 0)
                {
                    newRecords.Add(new DeviceStateRecordViewModel(deviceVm, Resources.NoErrors, string.Empty));
                }
            }

            _records = newRecords;
            RaisePropertyChanged(() => Records);
        }

        /// <summary>
        /// WorkingTime holds seconds, and multiplying by TicksPerSecond gives ticks, so a value of
        /// 90 becomes a TimeSpan that prints as 00:01:30.
        /// </summary>
        private static void AddWorkingTime(List<DeviceStateRecordViewModel> records, DeviceViewModel deviceVm, MeterDevice device)
        {
            records.Add(
                new DeviceStateRecordViewModel(
                    deviceVm,
                    Resources.WorkingTime,
                    new TimeSpan(device.State.WorkingTime.Value * TimeSpan.TicksPerSecond).ToString()));
        }

        /// <summary>
        /// Uses the same seconds-to-TimeSpan conversion as working time, for the seconds since the
        /// energy reset.
        /// </summary>
        private static void AddTimeAfterEnergyReset(List<DeviceStateRecordViewModel> records, DeviceViewModel deviceVm, MeterDevice device)
        {
            records.Add(
                new DeviceStateRecordViewModel(
                    deviceVm,
                    Resources.TimeAfterEnergyReset,
                    new TimeSpan(device.State.SecondsAfterEnergyReset.Value * TimeSpan.TicksPerSecond).ToString()));
        }

        private void AddStatusRegister(List<DeviceStateRecordViewModel> records, DeviceViewModel deviceVm, MeterDevice realDevice)
        {
            // isInvert is true when the device definition lacks the FunctionPhaseAccount tag; it
            // is passed to the parser with each code.
            bool isInvert = !realDevice.DeviceDefinition.CheckTag(Valnevia.Data.TagID.FunctionPhaseAccount);

            // Scans the low 16 bits, and each set bit yields its own row described by its
            // single-bit code. Example: a value of 5 has bits 0 and 2 set, giving rows for codes 1
            // and 4. Higher bits are not examined.
            for (int i = 0; i < 16; i++)
            {
                int code = 1 << i;
                if ((realDevice.State.StatusRegister.Value & code) != 0)
                {
                    records.Add(
                        new DeviceStateRecordViewModel(
                            deviceVm,
                            _parser.StatusRegisterCodeDescription(code, isInvert),
                            string.Empty));
                }
            }
        }

        /// <summary>
        /// Uses the same 16-bit scan as the status register, but without the invert flag.
        /// </summary>
        private void AddHardwareFailuresRegister(List<DeviceStateRecordViewModel> records, DeviceViewModel deviceVm, MeterDevice device)
        {
            for (int i = 0; i < 16; i++)
            {
                int code = 1 << i;
                if ((device.State.HardwareFailuresRegister.Value & code) != 0)
                {
                    records.Add(
                        new DeviceStateRecordViewModel(
                            deviceVm,
                            _parser.HardwareExcRegisterCodeDescription(code),
                            string.Empty));
                }
            }
        }

        /// <summary>
        /// Subscribes to the four state parameters that feed the rows; UnsubscribeOnChanges removes
        /// the same handlers when the device leaves the selection.
        /// </summary>
        private void SubscribeOnChanges(DeviceViewModel deviceVm)
        {
            var device = (MeterDevice)deviceVm.GetObject();

            device.State.HardwareFailuresRegister.Changed += OnStateChanged;
            device.State.StatusRegister.Changed += OnStateChanged;
            device.State.WorkingTime.Changed += OnStateChanged;
            device.State.SecondsAfterEnergyReset.Changed += OnStateChanged;
        }

        private void UnsubscribeOnChanges(DeviceViewModel deviceVm)
        {
            var device = (MeterDevice)deviceVm.GetObject();

            device.State.HardwareFailuresRegister.Changed -= OnStateChanged;
            device.State.StatusRegister.Changed -= OnStateChanged;
            device.State.WorkingTime.Changed -= OnStateChanged;
            device.State.SecondsAfterEnergyReset.Changed -= OnStateChanged;
        }

        /// <summary>
        /// Maps the changed parameter's device back to a selected view model by object reference,
        /// and ignores changes for devices outside the current selection. The debounce starts
        /// outside the lock.
        /// </summary>
        private void OnStateChanged(object sender, ParameterChangedEventArgs e)
        {
            lock (_hasChanges)
            {
                DeviceViewModel deviceVm =
                    SelectedDevices()
                        .FirstOrDefault(d => d.GetObject() == e.Parameter.Device);
                if (deviceVm != null)
                {
                    _hasChanges.Add(deviceVm);
                }
            }

            if (IsVisible && IsSelected)
            {
                DelayProcessing();
            }
        }

        /// <summary>
        /// Lazily yields the selected items that are device view models wrapping a MeterDevice;
        /// yields nothing when the selection is null.
        /// </summary>
        private IEnumerable<DeviceViewModel> SelectedDevices()
        {
            if (_state.SelectedItems != null)
            {
                foreach (DeviceViewModel d in _state.SelectedItems
                            .Where(si => si is DeviceViewModel)
                            .Cast<DeviceViewModel>()
                            .Where(d => d.GetObject() is MeterDevice))
                {
                    yield return d;
                }
            }
        }

        #endregion

        private DeviceStateParser CreateParser()
        {
            DeviceStateParser parser = new DeviceStateParser();

            // The XML path is the executing assembly's directory combined with the dictionaries
            // folder and file name taken from the model settings.
            string startupdir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            parser.Load(Path.Combine(
                    startupdir,
                    Model.Properties.Settings.Default.DictionariesFolder,
                    Model.Properties.Settings.Default.DeviceStateXml));

            return parser;
        }
    }
}
