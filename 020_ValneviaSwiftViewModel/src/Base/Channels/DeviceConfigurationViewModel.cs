/*
 * Exposes the parameter configuration of the currently selected devices and routes read, write,
 * rewrite, default and undo requests to the command layer. Each selection change from the shared
 * state removes the previously selected devices from all four device-type view models, then adds
 * the new ones to the type matching the first device and makes it the selected type. The parameter
 * lists, device lists and filter results all come from that selected type, so most actions depend
 * on a selection having happened first. The search text and the power-user profile together decide
 * which parameter filters are offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Grid;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base.ConfigProfiles;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;
using Valnevia.Swift.ViewModel.Base.Property;
using Valnevia.Swift.ViewModel.Command;
using CommonStrings = Common.Strings.Properties.Resources;
using ObjectConsts = Valnevia.Data.Space.ObjectConsts;

namespace Valnevia.Swift.ViewModel.Base.Channels
{
    public class DeviceConfigurationViewModel : ViewModelBase
    {
        private readonly StateViewModel _state;
        private readonly ISwiftCore _core;
        /// <summary>
        /// Each of the four device-type view models is built once from a template device and kept
        /// for the lifetime of this object; selection changes only add and remove devices inside
        /// them.
        /// </summary>
        private readonly ValneviaC04ViewModel _valneviaC04;
        private readonly ValneviaC05ViewModel _valneviaC05;
        private readonly ValneviaC07ViewModel _valneviaC07;
        private readonly ValneviaMk01ViewModel _valneviaMK01;

        /// <summary>
        /// Only used by Select, to carry the displayed search text across a device-type switch.
        /// </summary>
        private string _lastSearchText;
        /// <summary>
        /// Set only by Select, so it stays null until the first selection containing a device;
        /// several members dereference it without a null check.
        /// </summary>
        private DeviceWorkItemViewModel _selectedDeviceType;

        /// <summary>
        /// Holds the four device-type view models in the order C04, C05, C07, MK01, so the
        /// CanExecute checks, recalculation and cleanup can loop over them.
        /// </summary>
        private readonly ICollection<DeviceWorkItemViewModel> _devicesVm;

        private readonly CommandsViewModel _commands;

        private RelayCommand _setDefaultValue;
        private RelayCommand _writeParametersValue;
        private RelayCommand _readParametersValue;
        private RelayCommand _rewriteParametersValue;
        private readonly MainViewModel _mainvm;
        private RelayCommand _undoChanges;
        private ParametersGroupViewModel _parametersVisible;
        private readonly PowerUserProfilesViewModel _powerUserProfiles;
        private string _searchText;

        internal DeviceConfigurationViewModel
        (
            ISwiftCore core,
            StateViewModel state,
            CommandsViewModel commands,
            SharedCommands sharedCommands,
            MainViewModel mainvm
        )
        {
            _mainvm = mainvm ?? throw new ArgumentNullException(nameof(mainvm));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            // The template devices are cast to their concrete types, so an unexpected type from
            // GetTemplateDevice throws InvalidCastException here.
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _state.ChangedSelectedItems += ChangedSelectedItems;

            _parametersVisible = new ParametersGroupViewModel
            (
                commands,
                mainvm
            );

            _valneviaC04 = new ValneviaC04ViewModel(
                (ValneviaC04)core.GetTemplateDevice(DeviceType.ValneviaC04), 
                commands, sharedCommands, mainvm);

            _valneviaC05 = new ValneviaC05ViewModel(
                (ValneviaC05)core.GetTemplateDevice(DeviceType.ValneviaC05), 
                commands, sharedCommands, mainvm);

            _valneviaC07 = new ValneviaC07ViewModel(
                (ValneviaC07)core.GetTemplateDevice(DeviceType.ValneviaC07), 
                commands, sharedCommands, mainvm);

            _valneviaMK01 = new ValneviaMk01ViewModel(
                (ValneviaMk01)core.GetTemplateDevice(DeviceType.ValneviaMK01),  
                commands, sharedCommands, mainvm);

            // Expanding the communication settings of one device type is mirrored to the other
            // three through OnExpandChanged.
            _valneviaC04.CommunicationSettings.OnExpandChanged += OnExpandChanged;
            _valneviaC05.CommunicationSettings.OnExpandChanged += OnExpandChanged;
            _valneviaC07.CommunicationSettings.OnExpandChanged += OnExpandChanged;
            _valneviaMK01.CommunicationSettings.OnExpandChanged += OnExpandChanged;

            _devicesVm = new Collection<DeviceWorkItemViewModel>
            {
                _valneviaC04,
                _valneviaC05,
                _valneviaC07,
                _valneviaMK01
            };

            _powerUserProfiles = new PowerUserProfilesViewModel(_mainvm, _core);
            _powerUserProfiles.PropertyChanged += OnViewProfileChanged;
            // Starting with the All text makes ConvertFilterForSearch produce an empty search
            // string until the user picks a filter.
            _searchText = CommonStrings.All;
        }

        public override void Cleanup()
        {
            // Removes the same handlers that the constructor attached, then cleans up each
            // device-type view model.
            _state.ChangedSelectedItems -= ChangedSelectedItems;
            _valneviaC04.CommunicationSettings.OnExpandChanged -= OnExpandChanged;
            _valneviaC05.CommunicationSettings.OnExpandChanged -= OnExpandChanged;
            _valneviaC07.CommunicationSettings.OnExpandChanged -= OnExpandChanged;
            _valneviaMK01.CommunicationSettings.OnExpandChanged -= OnExpandChanged;

            foreach (DeviceWorkItemViewModel deviceType in _devicesVm)
            {
                deviceType.Cleanup();
            }

            base.Cleanup();
        }

        /// <summary>
        /// Each command is created on first access and cached; the refresh in ChangedSelectedItems
        /// uses ?. because a command may not exist yet.
        /// </summary>
        public ICommand SetDefaultValue =>
            _setDefaultValue ?? (_setDefaultValue = new RelayCommand
            (SetDefaultValueAction,
                CanSetDefaultValueAction));

        public ICommand WriteParameters =>
            _writeParametersValue ?? (_writeParametersValue = new RelayCommand
            (WriteParametersAction,
                CanWriteParametersAction));

        /// <summary>
        /// Rewrite shares its CanExecute rule with write, so both are enabled under the same
        /// conditions.
        /// </summary>
        public ICommand RewriteParameters =>
            _rewriteParametersValue ?? (_rewriteParametersValue = new RelayCommand
            (RewriteParametersAction,
                CanWriteParametersAction));

        public ICommand ReadParameters =>
            _readParametersValue ?? (_readParametersValue = new RelayCommand
            (ReadParametersAction,
                CanReadParametersAction));

        public ICommand UndoChangesCommand =>
            _undoChanges ?? (_undoChanges = new RelayCommand
            (UndoChanges,
                CanUndoChanges));

        public bool IsVisible { get; private set; }


        public string SearchText
        {
            // The stored value may carry the search prefix or be empty, so the getter always
            // returns the display form.
            get => ConvertFilterForUI(_searchText);
            set
            {
                // Comparison is against the raw stored value, so setting a value equal to it
                // raises nothing.
                if (_searchText == value) return;
                _searchText = value;
                RaisePropertyChanged(nameof(Filters));
            }
        }

        /// <summary>
        /// An iterator, so the search runs again on every enumeration, each time the view rereads
        /// Filters after a notification.
        /// </summary>
        public IEnumerable<string> Filters
        {
            get
            {
                if (_selectedDeviceType == null) yield break;

                // With the default profile the list starts with All, followed by the matches for
                // the current search text, each converted back to display form.
                if (_powerUserProfiles.IsDefault)
                {
                    yield return CommonStrings.All;
                    foreach (var filter in _selectedDeviceType.Search.Search(ConvertFilterForSearch(SearchText), false))
                    {
                        yield return ConvertFilterForUI(filter);
                    }
                }
                else
                {
                    // A non-default profile joins its filter entries with commas and searches on
                    // them; this branch yields no items.
                    var filter = _powerUserProfiles.SelectedProfile.Profile.Filter;
                    _selectedDeviceType.Search.Search(string.Join(",", filter), false);
                }
            }
        }

        public ValneviaC04ViewModel ValneviaC04 => _valneviaC04;

        public ValneviaC05ViewModel ValneviaC05 => _valneviaC05;

        public ValneviaC07ViewModel ValneviaC07 => _valneviaC07;

        public ValneviaMk01ViewModel ValneviaMK01 => _valneviaMK01;

        public PowerUserProfilesViewModel ViewProfiles => _powerUserProfiles;

        public bool IsFiltersVisible => _powerUserProfiles.IsDefault;

        private string ConvertFilterForSearch(string value)
        {
            // Null and the All text both mean no filter, giving an empty search string; any other
            // text gets a leading '!', for example "Voltage" becomes "!Voltage".
            if (value == null || value == CommonStrings.All)
            {
                return string.Empty;
            }

            return "!" + value;
        }

        private string ConvertFilterForUI(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Trim removes '!' from both ends, so "!Voltage" shows as "Voltage"; null or empty
                // shows as All.
                return value.Trim('!');
            }

            return CommonStrings.All;
        }

        internal void WriteParametersAction()
        {
            var devices = GetListDevicesForWrite();
            // The addresses are materialized once so every device filters the same list, and the
            // method stops early when nothing is queued for writing.
            var values = GetListParametersValueForWrite().ToArray();

            if (values.Length == 0)
            {
                return;
            }

            foreach (var device in devices)
            {
                // Each device is sent only the addresses it resolves through Get, so devices
                // lacking a parameter are skipped for that parameter.
                _commands.WriteParameters
                (
                    device,
                    values.Where(v => device.Get(v) != null)
                );
            }
        }

        internal void ReadParametersAction()
        {
            var devices = GetListDevicesForWrite();
            // Left as a lazy sequence, so the visible groups are queried again for every device.
            var values = GetListParametersAddressForRead();

            foreach (var device in devices)
            {
                _commands.ReadParameters
                (
                    device,
                    values.Where(v => device.Get(v) != null)
                );
            }
        }

        internal bool CanWriteParametersAction()
        {
            // Only visible device types and their visible groups count toward enabling write and
            // rewrite.
            var groups = _devicesVm
                .Where(x => x.IsVisible)
                .ToArray()
                .SelectMany(v => v.GroupsParameters.Where(x => x.IsVisible))
                .ToArray();

            // A single group with errors in its selected parameters disables writing; otherwise at
            // least one group must have IsSelectedGroup null or true, so an empty group list gives
            // false.
            if (groups.All(g => !g.SelectedParametersHasErrors()))
            {
                return groups.Any(g => g.IsSelectedGroup == null || g.IsSelectedGroup == true);
            }

            return false;
        }

        internal bool CanReadParametersAction()
        {
            var devices = _devicesVm.Where(x => x.IsVisible).ToArray();

            // Read is enabled when some visible device type has a visible group that reports it
            // can read.
            var isParameterCollectionNotEmpty = devices
                .Any(v => v.GroupsParameters.Where(x => x.IsVisible)
                .Any(g => g.CanReadParametersAction()));

            return devices.Any() & isParameterCollectionNotEmpty;
        }

        /// <summary>
        /// The three list methods flatten the visible groups of the selected device type lazily, so
        /// their result reflects group state at the moment of enumeration.
        /// </summary>
        internal IEnumerable<BaseAggregatedTypedParameterViewModel> GetListParametersValueForReWrite()
        {
            var groupsVisible = _selectedDeviceType.GroupsParameters.Where(g => g.IsVisible);
            foreach (var group in groupsVisible)
            {
                foreach (var v in group.GetListParametersValueForReWrite())
                {
                    yield return v;
                }
            }
        }

        internal IEnumerable<ParameterAddress> GetListParametersValueForWrite()
        {
            var groupsVisible = _selectedDeviceType.GroupsParameters.Where(g => g.IsVisible);
            foreach (var group in groupsVisible)
            {
                foreach (var v in group.GetParametersForWrite())
                {
                    yield return v;
                }
            }
        }

        internal IEnumerable<ParameterAddress> GetListParametersAddressForRead()
        {
            var groupsVisible = _selectedDeviceType.GroupsParameters.Where(g => g.IsVisible);
            foreach (var group in groupsVisible)
            {
                foreach (var v in group.GetListParametersAddressForRead())
                {
                    yield return v;
                }
            }
        }

        private void SetDefaultValueAction()
        {
            try
            {
                // Defaults are applied to every group, visible or not; an exception stops the
                // loop, so groups already handled keep their new values.
                foreach (var v in _selectedDeviceType.GroupsParameters)
                {
                    v.SetDefaultValueAction();
                }
            }
            catch (Exception ex)
            {
                Service.ShowError(ex.Message);
            }
        }

        private void RewriteParametersAction()
        {
            // The confirmation defaults to No, and anything but Yes cancels the rewrite.
            if (Service.MessageBox(_mainvm, Valnevia.Swift.Strings.Properties.Resources.RewriteConfirmationMessage, CommonStrings.Confirmation, MessageBoxButton.YesNo, MessageBoxImage.Question,
                    MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            var devices = GetListDevicesForWrite();
            // Lazy, so it is enumerated again for each device and again inside the Where below.
            var values = GetListParametersValueForReWrite();
            try
            {
                foreach (var device in devices)
                {
                    foreach (var v in values)
                    {
                        var parameter = device.Get(v.GetParameterAddress());
                        if (parameter != null)
                        {
                            // Assigning the value to itself runs the Value setter for every
                            // parameter the device resolves before the write is queued.
                            parameter.Value = parameter.Value;
                        }
                    }

                    // Sends the addresses of all rewrite parameters present on this device; an
                    // exception stops the loop and later devices are not written.
                    _commands.WriteParameters(
                        device,
                        values.Where(v => device.Get(v.GetParameterAddress()) != null)
                              .Select(p => p.GetParameterAddress()));
                }
            }
            catch (Exception ex)
            {
                Service.ShowError(ex.Message);
            }
        }

        private IEnumerable<Device> GetListDevicesForWrite()
        {
            // Reads and writes target the devices held by the selected type, not the raw
            // selection.
            return _selectedDeviceType.Devices;
        }

        private bool CanSetDefaultValueAction()
        {
            var devices = _devicesVm.Where(x => x.IsVisible);

            var groupsParameters = devices.Any(v => v.GroupsParameters
               .Where(x => x.IsVisible)
               .Any(g => g.CanSetDefaultValueAction()));

            // Requires at least one visible device type and one visible group able to take its
            // default values.
            return devices.Any() & groupsParameters;
        }

        private void ChangedSelectedItems()
        {
            // Only DeviceViewModel entries are taken from the selection; other selected items are
            // ignored.
            var devices = _state.SelectedItems
                .Where(x => x is DeviceViewModel)
                .Cast<DeviceViewModel>()
                .Select(x => x.GetObject())
                .ToArray();

            var devicesOld = _state.OldSelectedItems
                .Where(x => x is DeviceViewModel)
                .Cast<DeviceViewModel>()
                .Select(x => x.GetObject())
                .ToArray();

            var firstDevice = devices.FirstOrDefault();
            // With no device selected the view hides, but the previously selected type stays in
            // _selectedDeviceType.
            IsVisible = devices.Any();
            RaisePropertyChanged(nameof(IsVisible));

            // Old devices are removed from every type, because the previous selection may belong
            // to any of them.
            _valneviaC04.RemoveDevices(devicesOld);
            _valneviaC05.RemoveDevices(devicesOld);
            _valneviaC07.RemoveDevices(devicesOld);
            _valneviaMK01.RemoveDevices(devicesOld);

            if (firstDevice != null)
            {
                // The first device decides the type, and the whole selection is added to that
                // type's view model; an ID outside the four known types throws SwiftException.
                switch ((ObjectConsts)firstDevice.DeviceDefinition.ID)
                {
                    case ObjectConsts.ValneviaC04:
                        _valneviaC04.AddDevices(devices);
                        Select(_valneviaC04);
                        break;
                    case ObjectConsts.ValneviaC05:
                        _valneviaC05.AddDevices(devices);
                        Select(_valneviaC05);
                        break;
                    case ObjectConsts.ValneviaC07:
                        _valneviaC07.AddDevices(devices);
                        Select(_valneviaC07);
                        break;
                    case ObjectConsts.ValneviaMK01A:
                        _valneviaMK01.AddDevices(devices);
                        Select(_valneviaMK01);
                        break;
                    default:
                        throw new SwiftException(Valnevia.Swift.Strings.Properties.Resources.LogicErrorInProgram);
                }
            }

            // Every type recalculates its values, including types whose devices were only removed.
            foreach (var deviceType in _devicesVm)
            {
                deviceType.CalculateValueInAll();
            }

            // Filters and SearchText are re-raised because the selected type, and so the search
            // source, may have changed.
            RaisePropertyChanged(nameof(Filters));
            RaisePropertyChanged(nameof(SearchText));

            _setDefaultValue?.RaiseCanExecuteChanged();
            _writeParametersValue?.RaiseCanExecuteChanged();
            _readParametersValue?.RaiseCanExecuteChanged();
            _rewriteParametersValue?.RaiseCanExecuteChanged();
        }

        private void Select(DeviceWorkItemViewModel deviceType)
        {
            _selectedDeviceType = deviceType;

            // The profile view model is told about the new type before the search text is
            // refreshed, since Filters reads its profile state.
            _powerUserProfiles.SelectDeviceType(deviceType);

            // Reassigning the displayed text normalizes a null or empty stored value to All; when
            // the stored value already matches its display form, the setter returns without
            // raising anything.
            _lastSearchText = SearchText;
            SearchText = _lastSearchText;
        }

        private void UndoChanges()
        {
            var devices = GetListDevicesForWrite();
            // The undo covers the addresses the visible groups report for writing; addresses a
            // device does not resolve are skipped through ?.
            var values = GetListParametersValueForWrite();

            foreach (var device in devices)
            {
                foreach (var v in values)
                {
                    device.Get(v)?.Undo();
                }
            }
        }

        private bool CanUndoChanges()
        {
            var devices = _devicesVm.Where(x => x.IsVisible);
            var groupsParameters = devices.Any(v => v.GroupsParameters
               .Where(x => x.IsVisible)
               .Any(g => g.CanUndoChanges()));

            // Requires at least one visible device type and a visible group with something to
            // undo.
            return devices.Any() && groupsParameters;
        }

        private void OnExpandChanged(object sender, ExpandedEventArgs e)
        {
            // The sender is set too, keeping all four panels in the same expanded state.
            _valneviaC04.CommunicationSettings.IsExpanded = e.Value;
            _valneviaC05.CommunicationSettings.IsExpanded = e.Value;
            _valneviaC07.CommunicationSettings.IsExpanded = e.Value;
            _valneviaMK01.CommunicationSettings.IsExpanded = e.Value;
        }

        private void OnViewProfileChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of SelectedProfile resets the search to All; other profile property
            // changes are ignored.
            if (e.PropertyName == nameof(_powerUserProfiles.SelectedProfile))
            {
                RaisePropertyChanged(nameof(IsFiltersVisible));
                // The backing field is set directly, bypassing the setter's equality check, so
                // SearchText and Filters are raised explicitly.
                _searchText = CommonStrings.All;
                RaisePropertyChanged(nameof(SearchText));
                RaisePropertyChanged(nameof(Filters));
            }
        }
    }
}
