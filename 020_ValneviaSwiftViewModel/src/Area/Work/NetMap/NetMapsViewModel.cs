/*
 * Keeps the network map tab in sync with the ValneviaMk01 devices selected in the application
 * state, showing a PLC tree, a ZigBee tree, a subscriber list, summary statistics and duplicates.
 * Selection changes, map changes and subscriber changes all funnel into DelayProcessing, which
 * restarts a 300 ms one-shot timer so that a burst of events produces a single ProcessChanges pass
 * on a thread-pool thread. That pass diffs the selection against the tracked communicators, moves
 * event subscriptions, hands the devices with pending changes to each tree, and awaits statistics
 * and duplicate results. Pending changes are kept in two locked sets so events that arrive while
 * the tab is hidden are applied once it is shown again. The commands read, rebuild or export the
 * maps of the selected devices.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Reports.NetMap;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.ViewModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    using Model = Valnevia.Swift.Model.Objects.Devices;

    /// <summary>
    /// Owns the two tree view models and the subscribers view model for its whole lifetime; the set
    /// of devices it is subscribed to is whatever the last processing pass found selected.
    /// </summary>
    public class NetMapsViewModel : TabViewModel
    {
        #region Construction

        internal NetMapsViewModel(StateViewModel state, CommandsViewModel commands, MainViewModel mainVm)
        {
            _state = state ?? throw new ArgumentNullException("state");
            // Hooking the selection event here means the tab visibility and tracked devices follow
            // the selection from the start; Cleanup detaches it again.
            _state.ChangedSelectedItems += OnSelectionChanged;

            _commands = commands ?? throw new ArgumentNullException("commands");
            _mainVm = mainVm;

            _subscribers = new SubscribersViewModel(mainVm, _commands);
            _subscribers.ParametersChanged += OnParametersChanged;

            // A change in the core subscriber collection marks every tracked communicator dirty in
            // both maps, see OnSubscribersChanged.
            _mainVm.Core.Subscribers.Changed += OnSubscribersChanged;

            _communicators = new HashSet<Model.ValneviaMk01>();
            _hasChangesInZigBee = new HashSet<Model.ValneviaMk01>();
            // Each tree gets a selector for the device list and timestamp of its own network, so
            // the same tree view model serves both ZigBee and PLC.
            _zigBeeTree = new NetMapTreeViewModel(device => device.NetMap.ZigBee.Devices, c => c.NetMap.ZigBee.Timestamp, mainVm, _zigBeeTree?.ShowLocation);
            _hasChangesInPlc = new HashSet<Model.ValneviaMk01>();
            _plcTree = new NetMapTreeViewModel(device => device.NetMap.Plc.Devices, c => c.NetMap.Plc.Timestamp, mainVm, _plcTree?.ShowLocation);

            _statsCancellation = new CancellationTokenSource();
            // Starts empty rather than null so a binding to TotalStats has an empty sequence
            // before the first statistics pass finishes.
            _totalStats = new SummaryStatItem[0];
        }

        #endregion

        #region Public properties

        public IEnumerable<SummaryStatItem> TotalStats
        {
            get => _totalStats;
            // The incoming sequence is materialized with ToArray, so a lazy query from the
            // calculator is evaluated once here and not on every enumeration by the view.
            private set
            {
                _totalStats = value.ToArray();
                RaisePropertyChanged();
            }
        }

        public NetMapDuplicatesViewModel Duplicates
        {
            get => _duplicates;
            set
            {
                if (!ReferenceEquals(_duplicates, value))
                {
                    _duplicates = value;
                    RaisePropertyChanged();
                    // IsDuplicatesVisible is derived from this value, so it must be announced
                    // alongside it or the view would keep the old visibility.
                    RaisePropertyChanged("IsDuplicatesVisible");
                }
            }
        }

        public bool IsDuplicatesVisible => _duplicates != null && _duplicates.Duplicates.Any();

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set
            {
                _selectedTabIndex = value;
                RaisePropertyChanged();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged();
                // Every assignment, even to the same text, reruns the search in both trees.
                RunSearch();
            }
        }

        public ICommand SelectTabCommand =>
            _selectTabCommand ?? (_selectTabCommand = new RelayCommand<int>(SelectTab));

        /// <summary>
        /// Disposing the pending timer stops a queued pass from running while the tab is hidden;
        /// the dirty sets keep their entries and are processed on the next Show.
        /// </summary>
        public override void Hide()
        {
            if (_processingTimer != null)
            {
                _processingTimer.Dispose();
                _processingTimer = null;
            }
        }

        public override void Show()
        {
            // Showing the tab always schedules a pass, which applies whatever changes piled up
            // while it was hidden.
            DelayProcessing();
        }

        /// <summary>
        /// Only the state and core subscriber events are detached here; the per-device handlers are
        /// moved by Subscribe, Unsubscribe and the ProcessChangesIn methods as the selection
        /// changes.
        /// </summary>
        public override void Cleanup()
        {
            _state.ChangedSelectedItems -= OnSelectionChanged;
            _mainVm.Core.Subscribers.Changed -= OnSubscribersChanged;

            base.Cleanup();
        }

        #region Nested view models

        public NetMapTreeViewModel ZigBeeTree => _zigBeeTree;

        public NetMapTreeViewModel PlcTree => _plcTree;

        public SubscribersViewModel Subscribers => _subscribers;

        #endregion

        #endregion

        #region Command handlers

        public ICommand ReadNetMapCommand =>
            _readNetMapCommand ?? (_readNetMapCommand =
                new RelayCommand(ReadNetMap, CanReadNetMap));

        public ICommand ReadAllNetMapsCommand =>
            _readAllNetMapsCommand ?? (_readAllNetMapsCommand =
                new RelayCommand(ReadAllNetMaps));

        public ICommand RebuildNetMapsCommand =>
            _rebuildNetMapsCommand ?? (_rebuildNetMapsCommand =
                new RelayCommand(RebuildNetMaps, CanRebuildNetMaps));

        public ICommand ExportCommand =>
            _exportCommand ?? (_exportCommand =
                new RelayCommand(Export, CanExport));

        #endregion

        private readonly StateViewModel _state;
        private readonly CommandsViewModel _commands;
        /// <summary>
        /// The devices whose events this view model is currently attached to; replaced, not
        /// mutated, at the end of the diff in ProcessChanges.
        /// </summary>
        private HashSet<Model.ValneviaMk01> _communicators;
        private System.Threading.Timer _processingTimer;

        /// <summary>
        /// Devices whose ZigBee map must be rebuilt in the tree; the set also serves as its own
        /// lock because it is filled from device event handlers on other threads.
        /// </summary>
        private HashSet<Model.ValneviaMk01> _hasChangesInZigBee;
        private NetMapTreeViewModel _zigBeeTree;

        /// <summary>
        /// Volatile because it is read and written by timer callbacks running on different
        /// thread-pool threads.
        /// </summary>
        private volatile bool _processing;

        private RelayCommand _readNetMapCommand;
        private readonly NetMapTreeViewModel _plcTree;
        private HashSet<Model.ValneviaMk01> _hasChangesInPlc;
        private RelayCommand _rebuildNetMapsCommand;
        private MainViewModel _mainVm;
        private RelayCommand _exportCommand;
        private RelayCommand<int> _selectTabCommand;
        private int _selectedTabIndex;
        private RelayCommand _readAllNetMapsCommand;
        private string _searchText;
        private CancellationTokenSource _statsCancellation;
        private SummaryStatItem[] _totalStats;
        private NetMapDuplicatesViewModel _duplicates;

        /// <summary>
        /// The tab is shown only while at least one selected item is a ValneviaMk01 device.
        /// </summary>
        protected override bool CalculateTabIsVisible() => _state.SelectedItems.Any(i => (i as DeviceViewModel)?.GetObject() is Model.ValneviaMk01);

        /// <summary>
        /// Marking every tracked communicator dirty in both maps forces both trees to rebuild all
        /// of them on the next pass, while the subscriber list is refreshed at once instead of
        /// waiting for the timer.
        /// </summary>
        private void OnSubscribersChanged(object sender, EventArgs e)
        {
            _needUpdateSubscribers = true;
            foreach (var communicator in _communicators)
            {
                lock (_hasChangesInPlc)
                {
                    _hasChangesInPlc.Add(communicator);
                }
                lock (_hasChangesInZigBee)
                {
                    _hasChangesInZigBee.Add(communicator);
                }
            }
            DelayProcessing();
            UpdateSubscribers(_communicators);
        }

        private void SelectTab(int index)
        {
            SelectedTabIndex = index;
        }

        private void RunSearch()
        {
            _plcTree.RunSearch(SearchText);
            _zigBeeTree.RunSearch(SearchText);
        }

        private void OnSelectionChanged()
        {
            // Visibility is recomputed from the new selection, and processing is only scheduled
            // when the tab is actually shown and selected; otherwise Show picks it up later.
            RaisePropertyChanged(nameof(IsVisible));
            _needUpdateSubscribers = true;
            if (IsVisible && IsSelected)
                DelayProcessing();
        }

        private void RebuildNetMaps()
        {
            // The command's CanExecute is bypassed when the method is called directly, so the
            // guard is repeated here.
            if (!CanRebuildNetMaps())
                return;

            // The default button is No, so dismissing the prompt does not clean anything.
            var result = global::Dialogs.Service.MessageBox(Resources.RebuildNetMapConfirmation, Common.Strings.Properties.Resources.Confirmation,
                System.Windows.MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result != MessageBoxResult.Yes)
                return;

            // With read and all both false, only the address of the tree whose tab is selected is
            // included, e.g. only the PLC address when the PLC tab is active; with neither
            // selected the array is empty.
            var addresses = GetParamsList(false, false).ToArray();
            foreach (var communicator in _communicators)
            {
                _commands.CleanProfile(communicator, addresses);
            }
        }

        private bool CanRebuildNetMaps() => true;

        private bool CanExport()
        {
            return CanRebuildNetMaps();
        }

        private void Export()
        {
            if (!CanExport())
                return;

            // InDialog stays true while the save dialog and the modal progress dialog are open and
            // is reset in finally, also when the user cancels the save dialog.
            _mainVm.InDialog = true;
            try
            {
                string fileName = GetExportFileName();
                string title = GetExportTitle();
                var res = global::Dialogs.Service.SaveFileDialogService(Resources.ExcelFilesFilter, false, true, fileName, title);
                if (!res.Confirmed)
                    return;

                fileName = res.FileName;

                // The file name is captured in the closure after the dialog has replaced it with
                // the user's choice.
                var operation = new LongOperationViewModel(title, (token, progress) => ExportProc(token, progress, fileName), true);
                global::Dialogs.Service.ShowModal(_mainVm, operation, operation.Title, MessageBoxButton.OK, operation.Config);
            }
            finally
            {
                _mainVm.InDialog = false;
            }
        }

        private void ExportProc(CancellationToken token, IProgress<double> progress, string fileName)
        {
            // Runs inside the long operation with its cancellation token and progress; the file is
            // only revealed in the shell after Generate returns without throwing.
            NetMapReport.Generate(SelectedDevices(), fileName, token, progress);
            Shell.BrowseToFile(fileName);
        }

        private string GetExportTitle() => $"{Resources.ExportNetMap} PLC {Resources.And} ZigBee";

        private string GetExportFileName()
        {
            // The name lists the serial numbers of the selected devices after a fixed prefix; for
            // serials 123 and 456 the loop appends " 123", then "," and " 456", giving the prefix
            // followed by " 123, 456".
            StringBuilder sb = new StringBuilder($"{Resources.Net} PLC {Resources.And} ZigBee");

            int i = 0;
            foreach (var dev in SelectedDevices())
            {
                if (i++ > 0)
                    sb.Append(",");

                sb.Append($" {dev.SerialNumber.Value}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Only items that are DeviceViewModels wrapping a ValneviaMk01 are returned. A null
        /// selection yields nothing.
        /// </summary>
        private IEnumerable<Model.ValneviaMk01> SelectedDevices()
        {
            if (_state.SelectedItems == null) yield break;

            foreach (var mk01 in _state.SelectedItems.Where(si => si is DeviceViewModel)
                .Cast<DeviceViewModel>().Select(dvm => dvm.GetObject()).Where(d => d is Model.ValneviaMk01)
                .Cast<Model.ValneviaMk01>())
            {
                yield return mk01;
            }
        }

        /// <summary>
        /// Acts as a debounce: any running statistics calculation is cancelled and the timer is
        /// replaced, so three calls 100 ms apart lead to a single pass about 300 ms after the last
        /// one.
        /// </summary>
        private void DelayProcessing()
        {
            _statsCancellation.Cancel();

            if (_processingTimer != null)
                _processingTimer.Dispose();

            // Infinite period makes the timer fire only once; ProcessChanges disposes it when it
            // runs.
            _processingTimer = new System.Threading.Timer(ProcessChanges, null, 300, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer fires. The _processing flag defers a
        /// call that arrives while a previous pass is still awaiting its statistics, so two passes
        /// never rebuild the trees at once.
        /// </summary>
        private async void ProcessChanges(object state)
        {
            if (_processingTimer != null)
                _processingTimer.Dispose();
            _processingTimer = null;

            // A pass is already running, so this one is pushed back another 300 ms instead of
            // running concurrently.
            if (_processing)
            {
                DelayProcessing();
                return;
            }

            _processing = true;
            try
            {
                var selectedCommunicators = SelectedDevices().ToArray();
                // Cancelling the previous token source stops any statistics from an earlier
                // selection before new ones are started with a fresh token.
                _statsCancellation.Cancel();
                _statsCancellation = new CancellationTokenSource();

                var token = _statsCancellation.Token;
                // Both calculations are started before the tree work so they run while the trees
                // are updated, and are only awaited at the end.
                var stats = StatsCalculator.CalculateSummary(selectedCommunicators, token);
                var duplicates = StatsCalculator.FindDuplicates(selectedCommunicators, token);

                // New devices are those selected now but not tracked; removed ones are tracked but
                // no longer selected. The removed lookup scans the selected array for each tracked
                // device.
                var newDevices =
                    selectedCommunicators.Where(d => !_communicators.Contains(d)).ToArray();
                Subscribe(newDevices);

                var removedDevices =
                    _communicators.Where(d => !selectedCommunicators.Contains(d)).ToArray();
                Unsubscribe(removedDevices);

                _communicators = new HashSet<Model.ValneviaMk01>(selectedCommunicators);

                // The tree updates run after _communicators is replaced, so event handlers fired
                // from here already see the new selection.
                ProcessChangesInZigBee(selectedCommunicators, newDevices, removedDevices);
                ProcessChangesInPlc(selectedCommunicators, newDevices, removedDevices);
                UpdateSubscribers(selectedCommunicators);

                try
                {
                    // Any exception from either calculation, including cancellation by a later
                    // DelayProcessing, is dropped here and the previous TotalStats and Duplicates
                    // stay in place.
                    TotalStats = await stats;
                    Duplicates = new NetMapDuplicatesViewModel(await duplicates);
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                _processing = false;
            }
        }

        /// <summary>
        /// Does nothing unless the tab is shown and a refresh was requested; the flag stays set
        /// while the tab is hidden, so the refresh happens on the first call after it becomes
        /// visible.
        /// </summary>
        private void UpdateSubscribers(IEnumerable<Model.ValneviaMk01> communicators)
        {
            if (!IsSelected || !IsVisible || !_needUpdateSubscribers)
                return;
            _needUpdateSubscribers = false;
            // A refresh still in progress is cancelled so only the latest device set updates the
            // subscriber list.
            _subscribersUpdateCancellation?.Cancel();
            _subscribersUpdateCancellation = new CancellationTokenSource();
            _subscribers.Update(communicators, _subscribersUpdateCancellation.Token);
        }

        private void ProcessChangesInZigBee(Model.ValneviaMk01[] selectedDevices, Model.ValneviaMk01[] newDevices, Model.ValneviaMk01[] removedDevices)
        {
            Model.ValneviaMk01[] communicatorsInZigBee = null;
            lock (_hasChangesInZigBee)
            {
                // Newly selected devices get the change handler and are marked dirty so their
                // whole map is built in the tree; removed devices lose both the handler and any
                // pending mark.
                foreach (var d in newDevices)
                {
                    d.NetMap.ZigBee.Changed += OnZigBeeMapChanged;
                    _hasChangesInZigBee.Add(d);
                }

                foreach (var d in removedDevices)
                {
                    d.NetMap.ZigBee.Changed -= OnZigBeeMapChanged;
                    _hasChangesInZigBee.Remove(d);
                }

                // Nothing is pending and nothing left the selection, so the tree has no work; the
                // handler changes above still take effect.
                if (!_hasChangesInZigBee.Any() && !removedDevices.Any())
                    return; //just pending permanent subscribing

                // While the tab is hidden the marks stay in the set and are consumed by a later
                // pass after Show.
                if (!IsSelected || !IsVisible)
                    return;

                // The set is copied and cleared inside the lock so marks added by events during
                // the tree update are kept for the next pass; the tree itself is updated outside
                // the lock.
                communicatorsInZigBee = _hasChangesInZigBee.ToArray();
                _hasChangesInZigBee.Clear();
            }

            _zigBeeTree.ProcessChanges(selectedDevices, communicatorsInZigBee);
        }

        private void ProcessChangesInPlc(Model.ValneviaMk01[] selectedDevices, Model.ValneviaMk01[] newDevices, Model.ValneviaMk01[] removedDevices)
        {
            Model.ValneviaMk01[] communicatorsInPlc = null;
            lock (_hasChangesInPlc)
            {
                // Same bookkeeping as the ZigBee method, applied to the PLC map and its own lock.
                foreach (var d in newDevices)
                {
                    d.NetMap.Plc.Changed += OnPlcMapChanged;
                    _hasChangesInPlc.Add(d);
                }

                foreach (var d in removedDevices)
                {
                    d.NetMap.Plc.Changed -= OnPlcMapChanged;
                    _hasChangesInPlc.Remove(d);
                }

                if (!_hasChangesInPlc.Any() && !removedDevices.Any())
                    return; //just pending permanent subscribing

                if (!IsSelected || !IsVisible)
                    return;

                communicatorsInPlc = _hasChangesInPlc.ToArray();
                _hasChangesInPlc.Clear();
            }

            _plcTree.ProcessChanges(selectedDevices, communicatorsInPlc);
        }

        private void OnZigBeeMapChanged(object sender, TypedEventArgs<Model.NetMap.ZigBee> e)
        {
            // The event source's device must be a ValneviaMk01, otherwise the cast throws; the
            // device is marked even when the tab is hidden.
            lock (_hasChangesInZigBee)
            {
                _hasChangesInZigBee.Add((Model.ValneviaMk01)e.Source.Device);
            }

            if (IsVisible && IsSelected)
                DelayProcessing();
        }

        private void OnPlcMapChanged(object sender, TypedEventArgs<Model.NetMap.Plc> e)
        {
            lock (_hasChangesInPlc)
            {
                _hasChangesInPlc.Add((Model.ValneviaMk01)e.Source.Device);
            }
            // Unlike the ZigBee handler, this reschedules regardless of visibility;
            // ProcessChangesInPlc then leaves the mark pending if the tab is hidden.
            DelayProcessing();
        }

        private void OnParametersChanged(object sender, EventArgs e)
        {
            OnSubscribersChanged(sender, e);
        }

        /// <summary>
        /// Only a null selection disables reading; an empty selection is allowed and simply reads
        /// nothing.
        /// </summary>
        private bool CanReadNetMap() => _state.SelectedItems != null;

        private void ReadAllNetMaps()
        {
            if (!CanReadNetMap())
                return;

            // read and all are true, so both the PLC and ZigBee addresses are requested from each
            // selected device, whichever tab is active.
            var paramsList = GetParamsList(true, true);
            foreach (Model.ValneviaMk01 dev in
                _state.SelectedItems.Where(si => (si as DeviceViewModel)?.GetObject() is Model.ValneviaMk01)
                    .Select(si => si.GetObject()).Cast<Model.ValneviaMk01>())
            {
                _commands.ReadParameters(dev, paramsList);
            }
        }

        private void ReadNetMap()
        {
            if (!CanReadNetMap())
                return;

            // Only the address of the tree whose tab is selected is read; ReadAllNetMaps is the
            // variant that always reads both.
            var paramsList = GetParamsList(true, false);
            foreach (Model.ValneviaMk01 dev in
                _state.SelectedItems.Where(si => (si as DeviceViewModel)?.GetObject() is Model.ValneviaMk01)
                    .Select(si => si.GetObject()).Cast<Model.ValneviaMk01>())
            {
                _commands.ReadParameters(dev, paramsList);
            }
        }

        /// <summary>
        /// Builds the attribute addresses from fixed strings; the first belongs to the PLC map, the
        /// second to the ZigBee map, and all overrides the tab selection.
        /// </summary>
        private List<ParameterAddress> GetParamsList(bool read, bool all)
        {
            List<ParameterAddress> paramsList = new List<ParameterAddress>();
            if (PlcTree.IsSelected || all)
            {
                paramsList.Add(ParameterFactory.Create(
                    $"CID=7;LN=0.0.128.0.2.255;Att=2"));
            }

            if (ZigBeeTree.IsSelected || all)
            {
                paramsList.Add(ParameterFactory.Create(
                    $"CID=7;LN=0.0.128.3.2.255;Att=2"));
            }

            return paramsList;
        }

        /// <summary>
        /// These handlers only refresh subscribers; the map-marking handlers on the same Changed
        /// events are attached separately in the ProcessChangesIn methods, so one map change
        /// triggers both.
        /// </summary>
        private void Subscribe(IEnumerable<Model.ValneviaMk01> communicators)
        {
            foreach (Model.ValneviaMk01 communicator in communicators)
            {
                communicator.Channel.DeviceAdded += OnDeviceAdded;
                communicator.Channel.DeviceRemoved += OnDeviceRemoved;
                communicator.NetMap.Plc.Changed += OnPlcNetChanged;
                communicator.NetMap.ZigBee.Changed += OnZigBeeNetChanged;
            }
        }

        private void OnDeviceRemoved(object sender, DeviceEventArgs e)
        {
            OnSubscribersChanged(sender, e);
        }

        private void OnDeviceAdded(object sender, DeviceEventArgs e)
        {
            OnSubscribersChanged(sender, e);
        }

        /// <summary>
        /// Must receive the same devices that were passed to Subscribe, otherwise handlers remain
        /// attached to devices that are no longer tracked.
        /// </summary>
        private void Unsubscribe(IEnumerable<Model.ValneviaMk01> communicators)
        {
            foreach (Model.ValneviaMk01 communicator in communicators)
            {
                communicator.Channel.DeviceAdded -= OnDeviceAdded;
                communicator.Channel.DeviceRemoved -= OnDeviceRemoved;

                communicator.NetMap.Plc.Changed -= OnPlcNetChanged;
                communicator.NetMap.ZigBee.Changed -= OnZigBeeNetChanged;
            }
        }

        /// <summary>
        /// A PLC map change can alter which subscribers are linked, so the list is refreshed
        /// immediately, subject to the visibility guard in UpdateSubscribers.
        /// </summary>
        private void OnPlcNetChanged(object sender, TypedEventArgs<Model.NetMap.Plc> e)
        {
            _needUpdateSubscribers = true;
            UpdateSubscribers(_communicators);
        }

        private void OnZigBeeNetChanged(object sender, TypedEventArgs<Model.NetMap.ZigBee> e)
        {
            _needUpdateSubscribers = true;
            UpdateSubscribers(_communicators);
        }

        #region Subscribers
        private SubscribersViewModel _subscribers;
        private CancellationTokenSource _subscribersUpdateCancellation;
        /// <summary>
        /// Set by every event that can change the subscriber list and cleared only when
        /// UpdateSubscribers actually runs.
        /// </summary>
        private bool _needUpdateSubscribers;
        #endregion
    }
}
