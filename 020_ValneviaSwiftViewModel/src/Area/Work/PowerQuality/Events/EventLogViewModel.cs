/*
 * Keeps a bindable list of event-log rows for every meter currently selected in the shared state,
 * and refreshes it as the selection, the visibility or the meters' logs change. Selection and
 * visibility changes go through DelayUpdate, which arms a one-shot 300 ms timer. The timer
 * callback runs Update on a thread-pool thread, which diffs the selection against the tracked
 * meters, drops the rows and log subscriptions of deselected meters and loads both logs of newly
 * selected ones. Later log Changed events reload only the log that changed. All changes to the row
 * collection happen under _guard, which is also registered with WPF binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;
using Valnevia.Swift.ViewModel.Base.Devices;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.Events
{
    public class EventLogViewModel : ViewModelBase
    {
        /// <summary>
        /// Rows of all tracked meters; changed only while holding _guard.
        /// </summary>
        private readonly ObservableCollection<RecordViewModel> _items;
        /// <summary>
        /// Pending-refresh flag: DelayUpdate sets it and Update clears it when it consumes it;
        /// Update(new, deselected) sets it again only so that GetLogs runs.
        /// </summary>
        private bool _needUpdate;
        /// <summary>
        /// Meters whose logs are subscribed and whose rows are in _items; Update diffs the current
        /// selection against this list.
        /// </summary>
        private List<MeterDevice> _meters;
        private object _guard;
        private readonly StateViewModel _state;
        private bool _isVisible;
        private Timer _updateTimer;
        internal EventLogViewModel(StateViewModel state)
        {
            _state = state;
            _state.ChangedSelectedItems += OnMeterSelected;
            _items = new ObservableCollection<RecordViewModel>();
            _meters = new List<MeterDevice>();
            _guard = new object();
            // Needed because Update runs on the timer's thread-pool thread; WPF takes the same
            // lock when it reads the collection.
            BindingOperations.EnableCollectionSynchronization(_items, _guard);
        }
        public override void Cleanup()
        {
            BindingOperations.DisableCollectionSynchronization(_items);
            Unsubscribe(_meters);
            _state.ChangedSelectedItems -= OnMeterSelected;
            base.Cleanup();
        }
        public void Show()
        {
            IsVisible = true;
        }
        public void Hide()
        {
            IsVisible = false;
        }
        public IEnumerable<RecordViewModel> Items => _items;
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                    // Runs on every visibility change: showing arms the refresh timer, while
                    // hiding only disposes any pending timer and leaves the refresh flagged for
                    // the next show.
                    DelayUpdate();
                }
            }
        }
        private void OnMeterSelected()
        {
            // Selection changes made while hidden are not acted on here; the diff in Update still
            // catches them when the view is shown again, because it compares against the tracked
            // meters.
            if (IsVisible)
            {
                DelayUpdate();
            }
        }
        private void DelayUpdate()
        {
            // Disposing the previous timer collapses repeated calls within 300 ms into one
            // refresh, 300 ms after the last call.
            _updateTimer?.Dispose();
            _needUpdate = true;
            if (!IsVisible)
            {
                return;
            }
            // A period of -1 makes the timer fire once, and its callback runs on a thread-pool
            // thread, not the UI thread.
            _updateTimer = new Timer(o => Update(), null, TimeSpan.FromMilliseconds(300), TimeSpan.FromMilliseconds(-1));
        }
        private void Update()
        {
            _updateTimer?.Dispose();
            if (!_needUpdate)
            {
                return;
            }
            if (!IsVisible)
            {
                return;
            }
            _needUpdate = false;
            try
            {
                lock (_guard)
                {
                    // Snapshot of the selection. Example: tracked {A, B} and selected {B, C} give
                    // new {C} and deselected {A}, so A's rows go, C's logs load and B is left
                    // untouched.
                    var selectedMeters = SelectedMeters.ToArray();
                    var newSelectedMeters = selectedMeters
                                   .Where(m => !_meters.Contains(m))
                                   .ToArray();
                    var deselectedMeters = _meters
                                     .Where(m => !selectedMeters.Contains(m))
                                     .ToArray();
                    Update(newSelectedMeters, deselectedMeters);
                }
            }
            catch (Exception)
            {
            }
        }
        private void Update(IEnumerable<MeterDevice> newSelectedDevices, IEnumerable<MeterDevice> deselectedDevices)
        {
            // Subscriptions change before _meters is updated; a log event arriving in between
            // waits on _guard, which the caller already holds.
            Unsubscribe(deselectedDevices);
            Subscribe(newSelectedDevices);
            // Set so that GetLogs, which checks and clears the flag, goes on to load the new
            // meters' logs.
            _needUpdate = true;
            lock (_guard)
            {
                _meters.AddRange(newSelectedDevices);
                foreach (var meter in deselectedDevices)
                {
                    _meters.Remove(meter);
                }
                // Iterates backwards so RemoveAt does not shift indices still to be visited.
                for (var i = _items.Count - 1; i >= 0; i--)
                {
                    var item = _items[i];
                    if (deselectedDevices.Contains(item.Device))
                    {
                        _items.RemoveAt(i);
                    }
                }
            }
            // Only newly selected meters are loaded; meters that stayed selected keep their
            // existing rows.
            GetLogs(newSelectedDevices);
        }
        private void GetLogs(IEnumerable<MeterDevice> meters)
        {
            if (!_needUpdate)
            {
                return;
            }
            _needUpdate = false;
            foreach (var meter in meters)
            {
                UpdateEvents(meter, null);
            }
        }
        private void UpdateEvents(MeterDevice meter, ParameterAddress address)
        {
            // Each branch reloads one log. The first address is paired with the prolonged log and
            // the second with the random log; a null address loads both, and a non-null address
            // matching neither loads nothing.
            if (address == null || address.ToString() == "CID=7;LN=0.0.21.0.140.255;Att=2")
            {
                AddEvents(meter, ExtractProlongedRecords(meter), ParameterFactory.Create("CID=7;LN=0.0.21.0.140.255;Att=2"));
            }
            if (address == null || address.ToString() == "CID=7;LN=0.0.21.0.141.255;Att=2")
            {
                AddEvents(meter, ExtractRandomRecords(meter), ParameterFactory.Create("CID=7;LN=0.0.21.0.141.255;Att=2"));
            }
        }
        private IEnumerable<EventLogRecord> ExtractProlongedRecords(MeterDevice meter)
        {
            if (meter is ValneviaC05 meterValneviaC05)
            {
                return meterValneviaC05.PowerQualityIndices.ProlongedEventLog.Records();
            }
            else
            {
                // Any meter that is not a ValneviaC05 is taken to be three-phase; other types
                // throw InvalidCastException.
                var threePhaseMeterDevice = (ThreePhaseMeterDevice)meter;
                return threePhaseMeterDevice.PowerQualityIndices.ProlongedEventLog.Records();
            }
        }
        private IEnumerable<EventLogRecord> ExtractRandomRecords(MeterDevice meter)
        {
            if (meter is ValneviaC05 meterValneviaC05)
            {
                return meterValneviaC05.PowerQualityIndices.RandomEventLog.Records();
            }
            else
            {
                var threePhaseMeterDevice = (ThreePhaseMeterDevice)meter;
                return threePhaseMeterDevice.PowerQualityIndices.RandomEventLog.Records();
            }
        }
        private void AddEvents(MeterDevice meter, IEnumerable<EventLogRecord> records, ParameterAddress address)
        {
            lock (_guard)
            {
                // Replaces this meter's rows for this one log: old rows are removed, then the
                // current records are appended, so the refreshed log's rows end up at the end of
                // the list.
                for (var i = _items.Count - 1; i >= 0; i--)
                {
                    var item = _items[i];
                    // Address is compared by its text, so rows of the same log match whichever
                    // address object created them.
                    if (item.Device == meter && item.Address == address)
                    {
                        _items.RemoveAt(i);
                    }
                }
                foreach (var record in records)
                {
                    _items.Add(new RecordViewModel(meter, address, record));
                }
            }
        }
        /// <summary>
        /// Dispatches by type the same way ExtractProlongedRecords does.
        /// </summary>
        private void Subscribe(IEnumerable<MeterDevice> devices)
        {
            foreach (var meter in devices)
            {
                if (meter is ValneviaC05 meterValneviaC05)
                {
                    Subscribe(meterValneviaC05);
                }
                else
                {
                    Subscribe((ThreePhaseMeterDevice)meter);
                }
            }
        }
        private void Subscribe(ValneviaC05 device)
        {
            device.PowerQualityIndices.ProlongedEventLog.Changed += LogChanged;
            device.PowerQualityIndices.RandomEventLog.Changed += LogChanged;
        }
        private void Subscribe(ThreePhaseMeterDevice device)
        {
            device.PowerQualityIndices.ProlongedEventLog.Changed += LogChanged;
            device.PowerQualityIndices.RandomEventLog.Changed += LogChanged;
        }
        private void Unsubscribe(IEnumerable<MeterDevice> devices)
        {
            foreach (var meter in devices)
            {
                if (meter is ValneviaC05 meterValneviaC05)
                {
                    Unsubscribe(meterValneviaC05);
                }
                else
                {
                    Unsubscribe((ThreePhaseMeterDevice)meter);
                }
            }
        }
        private void Unsubscribe(ValneviaC05 device)
        {
            device.PowerQualityIndices.ProlongedEventLog.Changed -= LogChanged;
            device.PowerQualityIndices.RandomEventLog.Changed -= LogChanged;
        }
        private void Unsubscribe(ThreePhaseMeterDevice device)
        {
            device.PowerQualityIndices.ProlongedEventLog.Changed -= LogChanged;
            device.PowerQualityIndices.RandomEventLog.Changed -= LogChanged;
        }
        /// <summary>
        /// Handles Changed from either log of a subscribed meter and can run on any thread, hence
        /// the lock. e.Source is the log that changed, so only that log is reloaded, by its
        /// address.
        /// </summary>
        private void LogChanged(object sender, TypedEventArgs<EventLog> e)
        {
            var meter = e.Source.Device as MeterDevice;
            lock (_guard)
            {
                // While hidden, log changes are dropped and nothing is flagged, so they reach the
                // rows only with a later Changed event of that log.
                if (!IsVisible)
                {
                    return;
                }
                if (_meters.Contains(meter))
                {
                    _needUpdate = true;
                    UpdateEvents(meter, e.Source.Address);
                    _needUpdate = false;
                }
                else
                {
                    _needUpdate = true;
                    _meters.Remove(meter);
                }
            }
        }
        /// <summary>
        /// Yields the model objects of selected DeviceViewModels whose object is a MeterDevice, and
        /// is empty when SelectedItems is null. It is evaluated lazily, so Update takes a snapshot
        /// with ToArray.
        /// </summary>
        private IEnumerable<MeterDevice> SelectedMeters
        {
            get
            {
                if (_state.SelectedItems is null)
                {
                    yield break;
                }
                foreach (var meter in _state.SelectedItems.Where(si => si is DeviceViewModel)
                                            .Cast<DeviceViewModel>()
                                            .Where(d => d.GetObject() is MeterDevice)
                                            .Select(dvm => (MeterDevice)dvm.GetObject()))
                {
                    yield return meter;
                }
            }
        }
    }
}
