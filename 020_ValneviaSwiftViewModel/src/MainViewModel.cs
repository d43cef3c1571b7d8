using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.ViewModel.Area.Top.Menu;
using Valnevia.Swift.ViewModel.Area.Work;
using Valnevia.Swift.ViewModel.Area.Work.CurrentMeasures;
using Valnevia.Swift.ViewModel.Area.Work.DeviceState;
using Valnevia.Swift.ViewModel.Area.Work.NetMap;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality;
using Valnevia.Swift.ViewModel.Area.Work.Uspd;
using Valnevia.Swift.ViewModel.Base;
using Valnevia.Swift.ViewModel.Base.Channels;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Valnevia.Swift.Model.Objects.Channels;

namespace Valnevia.Swift.ViewModel
{
    /// <summary>
    /// Root of the main window: the tree of channels and devices with its search, the selection,
    /// the commands panel, the configuration of the selected channel or devices, the work tabs
    /// and the menus.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Search key of the devices: by serial number or name.
        /// </summary>
        internal const char DeviceKey = '#';

        /// <summary>
        /// How many searches the history keeps.
        /// </summary>
        internal const int SearchHistoryCount = 20;

        private readonly SynchronizationContext _context;
        private readonly Queue<string> _searchHistory;
        private readonly SearchViewModel _search;
        private bool _inDialog;
        private string _pathAddressSpace;
        private string _searchText;
        private ChannelWorkItemViewModel _channelConfiguration;
        private string _newDeviceSerialNumber;
        private int _newDeviceAddress = Device.AnyAddress;
        private string _addDeviceError;
        private TabViewModel[] _tabs;
        private ICommand _saveSearchCommand;

        /// <param name="recentFiles">The files opened last, kept in the user settings as the search history is.</param>
        public MainViewModel(ISwiftCore core, Queue<string> searchHistory, ObservableCollection<string> recentFiles = null)
        {
            Core = core ?? throw new ArgumentNullException(nameof(core));
            _searchHistory = searchHistory ?? new Queue<string>();
            _context = SynchronizationContext.Current;
            _search = new SearchViewModel();

            State = new StateViewModel();
            Commands = new CommandsViewModel(core, State);
            SharedCommands = new SharedCommands(core, this, recentFiles);
            Menu = new MenuItemViewModel(string.Empty);
            Menu.Add(new FileMenuViewModel(SharedCommands));
            // The repositories of tariff calendars and display configs the device parameters choose from.
            Menu.Add(Valnevia.Swift.Strings.Properties.Resources.TariffCalendar, SharedCommands.ShowTariffCalendarsCommand);
            Menu.Add(Valnevia.Swift.Strings.Properties.Resources.IndicatorsList, SharedCommands.ShowDisplayConfigsCommand);

            Channels = new ObservableCollection<ChannelViewModel>(core.Channels.Select(CreateChannel));
            Core.ChannelAdded += OnChannelAdded;
            Core.ChannelRemoved += OnChannelRemoved;
            Core.DeviceAdded += OnDeviceCountChanged;
            Core.DeviceRemoved += OnDeviceCountChanged;

            DeviceConfiguration = new DeviceConfigurationViewModel(core, State, Commands, SharedCommands, this);
            State.ChangedSelectedItems += OnSelectionChanged;

            AddTcpIpChannelCommand = new RelayCommand(() => AddChannel(ChannelType.TcpIp), () => !InDialog);
            AddSerialChannelCommand = new RelayCommand(() => AddChannel(ChannelType.Serial), () => !InDialog);
            AddDeviceCommand = new RelayCommand(AddDevice, () => SelectedChannel != null && !string.IsNullOrWhiteSpace(NewDeviceSerialNumber));
            CopyCommand = new RelayCommand(Copy, () => State.SelectedItems.Any());
            RemoveCommand = new RelayCommand(Remove, () => State.SelectedItems.Any());
            SelectCommand = new RelayCommand<object>(item => State.Select(item is System.Collections.IEnumerable items
                ? items.OfType<BaseItemViewModel>()
                : new[] { item as BaseItemViewModel }.Where(i => i != null)));

            InitSearch();
        }

        #region Parts

        public ISwiftCore Core { get; }

        public StateViewModel State { get; }

        public CommandsViewModel Commands { get; }

        public SharedCommands SharedCommands { get; }

        /// <summary>
        /// Main menu.
        /// </summary>
        public MenuItemViewModel Menu { get; }

        /// <summary>
        /// Channels of the tree, each with its devices.
        /// </summary>
        public ObservableCollection<ChannelViewModel> Channels { get; }

        /// <summary>
        /// Parameters of the selected devices.
        /// </summary>
        public DeviceConfigurationViewModel DeviceConfiguration { get; }

        /// <summary>
        /// Settings of the selected channel; null unless one channel is selected.
        /// </summary>
        public ChannelWorkItemViewModel ChannelConfiguration
        {
            get => _channelConfiguration;
            private set => Set(ref _channelConfiguration, value);
        }

        /// <summary>
        /// Work tabs: current measures, device state, net maps, power quality, USPD status. Made
        /// when the window first shows them (some bind their lists to the window's thread).
        /// </summary>
        public IEnumerable<TabViewModel> Tabs => _tabs ?? (_tabs = new TabViewModel[]
        {
            new CurrentMeasuresViewModel(State, Commands),
            new DeviceStateViewModel(State, Commands, this),
            new NetMapsViewModel(State, Commands, this),
            new PowerQualityTabViewModel(State, Commands, this),
            new UspdTabViewModel(State),
        });

        #endregion

        #region State of the window

        /// <summary>
        /// A modal dialog is open: the window's commands wait.
        /// </summary>
        public bool InDialog
        {
            get => _inDialog;
            set => Set(ref _inDialog, value);
        }

        /// <summary>
        /// File of the address space.
        /// </summary>
        public string PathAddressSpace
        {
            get => _pathAddressSpace;
            set
            {
                if (Set(ref _pathAddressSpace, value))
                    SharedCommands.AddRecentFile(value);
            }
        }

        /// <summary>
        /// Folder of the program.
        /// </summary>
        public string PathExeFile { get; set; }

        /// <summary>
        /// The window has loaded: the first channel is selected.
        /// </summary>
        public void OnLoaded()
        {
            if (!State.SelectedItems.Any() && Channels.Count > 0)
                Select(Channels[0]);
        }

        public override void Cleanup()
        {
            Core.ChannelAdded -= OnChannelAdded;
            Core.ChannelRemoved -= OnChannelRemoved;
            Core.DeviceAdded -= OnDeviceCountChanged;
            Core.DeviceRemoved -= OnDeviceCountChanged;
            State.ChangedSelectedItems -= OnSelectionChanged;
            foreach (var channel in Channels)
                channel.Cleanup();
            foreach (var tab in _tabs ?? new TabViewModel[0])
                tab.Cleanup();
            DeviceConfiguration.Cleanup();
            base.Cleanup();
        }

        #endregion

        #region Tree

        public ICommand AddTcpIpChannelCommand { get; }

        public ICommand AddSerialChannelCommand { get; }

        /// <summary>
        /// Adds a device with NewDeviceSerialNumber and NewDeviceAddress to the selected channel.
        /// </summary>
        public ICommand AddDeviceCommand { get; }

        /// <summary>
        /// Copies the selected devices into their channel, or the selected channels.
        /// </summary>
        public ICommand CopyCommand { get; }

        /// <summary>
        /// Removes the selected devices and channels.
        /// </summary>
        public ICommand RemoveCommand { get; }

        /// <summary>
        /// Selects the item, or the items, given as the parameter.
        /// </summary>
        public ICommand SelectCommand { get; }

        public string NewDeviceSerialNumber
        {
            get => _newDeviceSerialNumber;
            set => Set(ref _newDeviceSerialNumber, value);
        }

        public int NewDeviceAddress
        {
            get => _newDeviceAddress;
            set => Set(ref _newDeviceAddress, value);
        }

        /// <summary>
        /// Why the last device could not be added; null when it was.
        /// </summary>
        public string AddDeviceError
        {
            get => _addDeviceError;
            private set => Set(ref _addDeviceError, value);
        }

        /// <summary>
        /// The selected channel, or the channel of the selected device.
        /// </summary>
        internal ChannelViewModel SelectedChannel
        {
            get
            {
                var item = State.SelectedItems.FirstOrDefault();
                if (item is ChannelViewModel channel)
                    return channel;
                return item is DeviceViewModel device ? Channels.FirstOrDefault(c => c.Items.Contains(device)) : null;
            }
        }

        /// <summary>
        /// Selects one item of the tree (none with null).
        /// </summary>
        internal void Select(BaseItemViewModel item) =>
            State.Select(item == null ? Enumerable.Empty<BaseItemViewModel>() : new[] { item });

        /// <summary>
        /// Adds a channel of the type with its default settings (the type's number is its
        /// connection's definition).
        /// </summary>
        internal Channel AddChannel(ChannelType type) =>
            Core.AddChannel(Core.Dictionary.GetObjectByID((int)type), Enumerable.Empty<Valnevia.Data.Space.SimplePropertyValue>());

        internal void AddDevice()
        {
            AddDeviceError = null;
            try
            {
                Core.AddDevice(SelectedChannel.GetObject(), NewDeviceSerialNumber.Trim(), NewDeviceAddress);
            }
            catch (SwiftException ex)
            {
                AddDeviceError = ex.Message;
            }
        }

        private void Copy()
        {
            foreach (var item in State.SelectedItems.ToArray())
            {
                if (item is DeviceViewModel device)
                {
                    var source = device.GetObject();
                    Core.CopyDevice(source.Channel, source);
                }
                else if (item is ChannelViewModel channel)
                {
                    Core.CopyChannel(channel.GetObject());
                }
            }
        }

        private void Remove()
        {
            var items = State.SelectedItems.ToArray();
            Select(null);
            foreach (var device in items.OfType<DeviceViewModel>())
                Core.RemoveDevice(device.GetObject());
            foreach (var channel in items.OfType<ChannelViewModel>())
                Core.RemoveChannel(channel.GetObject());
        }

        // Nothing in the window shows the object under the mouse cursor.
        private ChannelViewModel CreateChannel(Channel channel) => new ChannelViewModel(channel, (obj, isEnter) => { });

        private void OnChannelAdded(object sender, ChannelEventArgs e) => OnUI(() =>
        {
            Channels.Add(CreateChannel(e.Channel));
            InitSearch();
        });

        private void OnChannelRemoved(object sender, ChannelEventArgs e) => OnUI(() =>
        {
            var item = Channels.FirstOrDefault(c => c.GetObject() == e.Channel);
            if (item == null)
                return;
            item.Cleanup();
            Channels.Remove(item);
            InitSearch();
        });

        private void OnDeviceCountChanged(object sender, TypedEventArgs<Device> e) => OnUI(InitSearch);

        private void OnSelectionChanged()
        {
            var items = State.SelectedItems.ToArray();
            ChannelConfiguration = items.Length == 1 && items[0] is ChannelViewModel channel
                ? CreateChannelConfiguration(channel.GetObject())
                : null;
        }

        private static ChannelWorkItemViewModel CreateChannelConfiguration(Channel channel)
        {
            switch (channel)
            {
                case TcpIpChannel tcp:
                    return new TcpIpChannelViewModel(tcp);
                case SerialChannel serial:
                    return new SerialChannelViewModel(serial);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs on the thread of the window: the model raises its events on the thread that
        /// changed it (an import runs on a worker).
        /// </summary>
        private void OnUI(Action action)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                action();
            else
                _context.Send(_ => action(), null);
        }

        #endregion

        #region Search

        /// <summary>
        /// Text of the search box: '#' followed by the start of a serial number or a part of a
        /// name, e.g. "#4293" or "#Office".
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (!Set(ref _searchText, value))
                    return;
                _search.Search(value, true);
                foreach (var channel in Channels)
                    channel.IsExpandedBySearch = !string.IsNullOrWhiteSpace(value) && channel.Items.Any(d => d.IsVisible);
            }
        }

        /// <summary>
        /// Searches made before, newest last.
        /// </summary>
        public IEnumerable<string> SearchHistory => _searchHistory;

        /// <summary>
        /// Keeps the search text in the history.
        /// </summary>
        public ICommand SaveSearchCommand => _saveSearchCommand ?? (_saveSearchCommand = new RelayCommand(SaveSearch));

        private void SaveSearch()
        {
            if (string.IsNullOrWhiteSpace(SearchText) || _searchHistory.Contains(SearchText))
                return;
            _searchHistory.Enqueue(SearchText);
            while (_searchHistory.Count > SearchHistoryCount)
                _searchHistory.Dequeue();
            RaisePropertyChanged(nameof(SearchHistory));
        }

        /// <summary>
        /// Fills the search with the serial numbers and names of the devices of the tree.
        /// </summary>
        private void InitSearch() => InitSearch(Channels.SelectMany(c => c.Items));

        internal void InitSearch(IEnumerable<DeviceViewModel> items)
        {
            var devices = items.ToArray();
            _search.Init(DeviceKey, devices.Select(d => new SearchField(d, d.SerialNumber ?? string.Empty))
                .Concat(devices.Where(d => !string.IsNullOrEmpty(d.Name)).Select(d => new SearchField(d, d.Name, SearchPosition.Contains))), true);
        }

        #endregion
    }
}
