using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    /// <summary>
    /// The tree of one kind of net map (PLC or ZigBee) for the selected communicators: each
    /// communicator is a root, and each device hangs under the device it reaches the communicator
    /// through.
    /// </summary>
    public class NetMapTreeViewModel : ViewModelBase
    {
        private readonly Func<ValneviaMk01, IEnumerable<DeviceRecord>> _getDevices;
        private readonly Func<ValneviaMk01, DateTime> _getTimestamp;
        private readonly MainViewModel _mainVm;
        private readonly Dictionary<ValneviaMk01, NetMapTreeItemViewModel> _roots;
        private NetMapTreeItemViewModel[] _items;
        private bool _isSelected;
        private bool _showLocation;
        private string _searchText;

        internal NetMapTreeViewModel(Func<ValneviaMk01, IEnumerable<DeviceRecord>> getDevices,
            Func<ValneviaMk01, DateTime> getTimestamp, MainViewModel mainVm, bool? showLocation)
        {
            _getDevices = getDevices ?? throw new ArgumentNullException(nameof(getDevices));
            _getTimestamp = getTimestamp ?? throw new ArgumentNullException(nameof(getTimestamp));
            _mainVm = mainVm ?? throw new ArgumentNullException(nameof(mainVm));
            _showLocation = showLocation ?? false;
            _roots = new Dictionary<ValneviaMk01, NetMapTreeItemViewModel>();
            _items = new NetMapTreeItemViewModel[0];
        }

        /// <summary>
        /// The roots, one per selected communicator, in the order of the selection. A new array is
        /// assigned on each change, so a reader never sees a half-built list.
        /// </summary>
        public IEnumerable<NetMapTreeItemViewModel> Items => _items;

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Whether the subscribers' addresses are shown beside the devices.
        /// </summary>
        public bool ShowLocation
        {
            get => _showLocation;
            set => Set(ref _showLocation, value);
        }

        internal void RunSearch(string text)
        {
            _searchText = text;
            foreach (var item in _items)
                item.Search(text);
        }

        /// <summary>
        /// Rebuilds the trees of the changed communicators, keeps those of the others that are
        /// still selected and drops the rest.
        /// </summary>
        internal void ProcessChanges(ValneviaMk01[] selected, ValneviaMk01[] changed)
        {
            NetMapTreeItemViewModel[] items;
            lock (_roots)
            {
                foreach (var communicator in _roots.Keys.Where(c => !selected.Contains(c)).ToArray())
                    _roots.Remove(communicator);

                foreach (var communicator in changed.Where(selected.Contains))
                    _roots[communicator] = Build(communicator);

                items = selected.Where(_roots.ContainsKey).Select(c => _roots[c]).ToArray();
            }

            foreach (var item in items)
                item.Search(_searchText);

            _items = items;
            RaisePropertyChanged(nameof(Items));
        }

        private NetMapTreeItemViewModel Build(ValneviaMk01 communicator)
        {
            var locations = _mainVm.Core.Subscribers.SubscribersForCommunicator(communicator)
                .GroupBy(s => s.MeterSerialNumber)
                .ToDictionary(g => g.Key, g => g.First());

            string Location(string serialNumber) =>
                serialNumber != null && locations.TryGetValue(serialNumber, out var s)
                    ? string.Join(", ", new[] { s.Settlement, s.Street, s.House, s.Flat }.Where(p => !string.IsNullOrEmpty(p)))
                    : null;

            // The first record of a map is the communicator itself.
            var records = _getDevices(communicator).ToArray();
            var root = new NetMapTreeItemViewModel(records[0], Location(records[0].SerialNumber));
            var timestamp = _getTimestamp(communicator);
            root.Timestamp = timestamp == DateTime.MinValue ? null : timestamp.ToLocalTime().ToString("G");

            var byId = new Dictionary<int, NetMapTreeItemViewModel> { [records[0].Id] = root };
            var items = records.Skip(1).Select(r => new NetMapTreeItemViewModel(r, Location(r.SerialNumber))).ToArray();
            foreach (var item in items)
                byId[item.Record.Id] = item;

            // A device whose parent is not in the map (a lost one among them) hangs under the
            // communicator.
            foreach (var item in items)
            {
                if (item.Record.ParentId != item.Record.Id && byId.TryGetValue(item.Record.ParentId, out var parent))
                    parent.Add(item);
                else
                    root.Add(item);
            }

            return root;
        }
    }
}
