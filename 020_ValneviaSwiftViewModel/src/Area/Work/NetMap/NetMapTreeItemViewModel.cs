using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects.Devices.NetMap;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    /// <summary>
    /// One device of a net map tree: a record of the communicator's map and the devices that reach
    /// the communicator through it.
    /// </summary>
    public class NetMapTreeItemViewModel : ViewModelBase
    {
        private readonly List<NetMapTreeItemViewModel> _children;
        private bool _isMatch;
        private bool _isExpanded;

        internal NetMapTreeItemViewModel(DeviceRecord record, string location)
        {
            Record = record;
            Location = location;
            TypeName = global::VELRENIA.Model.HopeToDevice.GetDeviceInfo(record.SerialNumber).DeviceName;
            _children = new List<NetMapTreeItemViewModel>();
        }

        internal DeviceRecord Record { get; }

        public string SerialNumber => Record.SerialNumber;

        public int Address => Record.Address;

        public string TypeName { get; }

        public string ConnectQuality => Record.ConnectQuality.ToLocString();

        /// <summary>
        /// The subscriber's address listed for this meter, or null when no subscriber names it.
        /// </summary>
        public string Location { get; }

        /// <summary>
        /// The time the map was read; set on the communicator's own item only.
        /// </summary>
        public string Timestamp { get; internal set; }

        public IReadOnlyList<NetMapTreeItemViewModel> Children => _children;

        public bool IsMatch
        {
            get => _isMatch;
            set => Set(ref _isMatch, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        internal void Add(NetMapTreeItemViewModel child) => _children.Add(child);

        /// <summary>
        /// Marks the items whose serial number or location holds the text and expands the way to
        /// them; returns true when this item or one below it matches.
        /// </summary>
        internal bool Search(string text)
        {
            bool found = false;
            foreach (var child in _children)
                found |= child.Search(text);

            IsMatch = !string.IsNullOrEmpty(text) &&
                      ((SerialNumber?.Contains(text) ?? false) || (Location?.Contains(text) ?? false));
            if (found)
                IsExpanded = true;
            return found || IsMatch;
        }
    }
}
