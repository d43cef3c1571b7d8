/*
 * Keeps the current-measures tab in step with the device selection. After a selection change, or
 * when the tab is shown, it waits 300 ms on a timer. It then adds a view model for each newly
 * selected C05, C04 or C07 meter and removes items whose device was deselected. View models are
 * cached per device, so a reselected meter gets its earlier instance back. The timer callback
 * passes each collection change to the UI dispatcher, and the read-all command and vector-diagram
 * switch act on the devices and items held at that moment.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Work.CurrentMeasures
{
    public class CurrentMeasuresViewModel : TabViewModel
    {
        /// <summary>
        /// Entries are never removed, so a deselected meter's view model stays available for reuse.
        /// </summary>
        private readonly ConcurrentDictionary<MeterDevice, BaseCurrentMeasuresDataViewModel> _cashItems;
        private readonly ObservableCollection<BaseCurrentMeasuresDataViewModel> _items;
        /// <summary>
        /// Replaced as a whole by the current selection on each processing pass.
        /// </summary>
        private HashSet<MeterDevice> _devices;
        private readonly StateViewModel _state;
        private readonly CommandsViewModel _commands;
        private Timer _processingTimer;
        /// <summary>
        /// Set for the duration of a pass so that a timer callback arriving meanwhile reschedules
        /// instead of running alongside it.
        /// </summary>
        private bool _processing;
        private RelayCommand _readAllCommand;

        public override void Hide()
        {
        }

        public override void Show()
        {
            DelayProcessing();
        }

        internal CurrentMeasuresViewModel(StateViewModel state, CommandsViewModel commands)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _state.ChangedSelectedItems += OnSelectionChanged;

            _commands = commands ?? throw new ArgumentNullException(nameof(commands));

            _devices = new HashSet<MeterDevice>();
            _cashItems = new ConcurrentDictionary<MeterDevice, BaseCurrentMeasuresDataViewModel>();
            _items = new ObservableCollection<BaseCurrentMeasuresDataViewModel>();
        }

        public ICommand ReadAllCommand => _readAllCommand ?? (_readAllCommand = new RelayCommand(ReadAll));

        private void ReadAll()
        {
            foreach (var device in _devices)
            {
                // Sends every address the meter's view model registered, as one read request per
                // meter that has a view model.
                if (_cashItems.TryGetValue(device, out var cachedItem))
                    _commands.ReadParameters(device, cachedItem.GetParameterAddress());
            }
        }

        public ObservableCollection<BaseCurrentMeasuresDataViewModel> Items => _items;

        protected override bool CalculateTabIsVisible()
        {
            // The tab is shown if at least one selected device is a device view model whose object
            // is not a ValneviaMk01.
            return _state.SelectedItems != null && _state.SelectedItems.Any(i =>
            {
                var device = i as Base.Devices.DeviceViewModel;
                return device != null && !(device.GetObject() is ValneviaMk01);
            });
        }

        private void OnSelectionChanged()
        {
            // Both values depend only on the selection, so they are notified at once rather than
            // after the delayed pass.
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(IsThreePhase));
            DelayProcessing();
        }

        private void DelayProcessing()
        {
            // While the tab is not selected nothing is scheduled; Show schedules a pass later.
            if (!IsSelected)
                return;

            _processingTimer?.Dispose();
            // Each call disposes the pending timer and starts a new one-shot 300 ms wait, so a
            // burst of selection changes leads to a single pass after the last change.
            _processingTimer = new Timer(ProcessChanges, null, 300, Timeout.Infinite);
        }

        private void ProcessChanges(object state)
        {
            _processingTimer?.Dispose();
            _processingTimer = null;
            // A call that arrives while another is still running is scheduled again, so its changes
            // are applied after that pass.
            if (_processing)
            {
                DelayProcessing();
                return;
            }
            _processing = true;

            try
            {
                var selectedDevices = SelectedDevices().ToArray();
                // Example: with held devices {A, B} and selection {B, C}, C is added, A is deleted
                // and the held set becomes {B, C}.
                var devicesForAdd = selectedDevices.Where(d => !_devices.Contains(d)).ToArray();
                var devicesForDelete = _devices.Where(d => !selectedDevices.Contains(d)).ToArray();
                _devices = new HashSet<MeterDevice>(selectedDevices);

                // Iterates a snapshot so that removing from Items does not disturb the
                // enumeration.
                foreach (var item in Items.ToList())
                {
                    if (devicesForDelete.Contains(item.Device))
                        DispatcherHelper.UIDispatcher.Invoke(() => Items.Remove(item));
                }

                foreach (var device in devicesForAdd)
                {
                    if (Items.Any(x=>x.Device.Equals(device)))
                        continue;

                    DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        // Only these three types get an item; other meters stay in the held set
                        // without one, and ReadAll skips them. A new view model is constructed
                        // before each GetOrAdd call, but the cached instance is returned when one
                        // exists.
                        if (device is Model.Objects.Devices.ValneviaC05 c05) 
                        {
                            var item = _cashItems.GetOrAdd(device, new C05CurrentMeasuresViewModel(device as Model.Objects.Devices.ValneviaC05, _commands));
                            Items.Add(item);
                        }
                        if (device is Model.Objects.Devices.ValneviaC04 c04)
                        {
                            Items.Add(_cashItems.GetOrAdd(device, new C04CurrentMeasuresViewModel(device as Model.Objects.Devices.ValneviaC04, _commands)));
                        }
                        if (device is Model.Objects.Devices.ValneviaC07 c07)
                        {
                            Items.Add(_cashItems.GetOrAdd(device, new C07CurrentMeasuresViewModel(device as Model.Objects.Devices.ValneviaC07, _commands)));
                        }
                    });
                }
            }
            finally
            {
                _processing = false;

                // Runs once, after the first pass, and turns on the vector diagram for the
                // three-phase items present then; later passes leave the setting alone.
                if (!_isVectorDiagramVisibleSetDefault)
                {
                    IsVectorDiagramVisible = true;

                    _isVectorDiagramVisibleSetDefault = true;
                }
            }
        }

        private bool _isVectorDiagramVisibleSetDefault = false;

        /// <summary>
        /// Yields the meter objects behind the selected device view models, and nothing when
        /// SelectedItems is null.
        /// </summary>
        IEnumerable<MeterDevice> SelectedDevices()
        {
            if (_state.SelectedItems != null)
            {
                foreach (var selectedItem in _state.SelectedItems
                    .Where(si => si is Base.Devices.DeviceViewModel)
                    .Select(dvm => ((Base.Devices.DeviceViewModel)dvm).GetObject())
                    .Where(d => d is MeterDevice)
                    .Cast<MeterDevice>())
                {
                    yield return selectedItem;
                }
            }
        }

        /// <summary>
        /// Evaluated from the current selection on each read, not from Items.
        /// </summary>
        public bool IsThreePhase => SelectedDevices().Any(d => d != null && d is ThreePhaseMeterDevice);

        public bool IsVectorDiagramVisible
        {
            // True when any three-phase item has its diagram on; each three-phase item is cast to
            // C0407CurrentMeasuresViewModel.
            get { return _items.Any(i => 
                i.Device is ThreePhaseMeterDevice && 
                    ((C0407CurrentMeasuresViewModel)i).IsVectorDiagramVisible); }
            set
            {
                // Applies the same value to every three-phase item, then raises a single
                // notification.
                foreach (var item in _items)
                {
                    if (item.Device is ThreePhaseMeterDevice)
                    {
                        ((C0407CurrentMeasuresViewModel)item).IsVectorDiagramVisible = value;
                    }
                }
                
                RaisePropertyChanged(nameof(IsVectorDiagramVisible));
            }
        }
    }
}
