/*
 * Shows the display configurations kept in the application's repository as a selectable list and
 * keeps the selection in step with a device parameter that holds a display configuration as raw
 * bytes. Choosing an entry converts it to bytes and writes it to the parameter; in the other
 * direction, each parameter value change starts a 200 ms timer, after which the bytes are matched
 * against the repository on the UI thread. If no entry matches, a placeholder entry built from the
 * bytes is added to the list and selected. Repository add, remove and change events feed the list
 * and start the same delayed detection, and Cleanup detaches all these subscriptions.
 */
using Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using ConfigDisplay = Valnevia.Data.Display.ConfigDisplay;
using Valnevia.Controls.Smart.ViewModel;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Display;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.ViewModel.Dialogs.Indicators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Strings.Properties;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Model.Core;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.DisplayConfig
{
    public class DisplayConfigViewModel : CompositedParameterViewModel
    {
        private ConfigDisplay _selectConfig;
        /// <summary>
        /// One-shot timer that delays detection after parameter changes; it is replaced on every
        /// change and disposed in Cleanup.
        /// </summary>
        private System.Threading.Timer _timerActiveCalendar;
        private MainViewModel _mainVm;
        private AggregatedTypedParameterViewModel<byte[]> _parameter;
        private ConfigDisplay _config;
        private global::Dialogs.Config _dialogConfig;
        private RelayCommand _showCommand;
        private ObservableCollection<ConfigDisplay> _configs;
        /// <summary>
        /// Placeholder entry built from device bytes that match no repository entry; it lives only
        /// in the local list and is removed again before every detection.
        /// </summary>
        private ConfigDisplay _unknownConfig;

        public DisplayConfigViewModel(
            AggregatedTypedParameterViewModel<byte[]> parameter,
            MainViewModel mainvm,
            string text)
            : base(
                text,
                String.Empty,
                parameter)
        {
            _parameter = parameter;
            _mainVm = mainvm;

            _dialogConfig = new global::Dialogs.Config {ConfirmButtonTitle = global::Common.Strings.Properties.Resources.Import, CancelButtonTitle = global::Common.Strings.Properties.Resources.Close};

            // Holds the Data objects of the repository entries, plus at most one placeholder, so
            // list items can be compared by reference with repository data.
            _configs = new ObservableCollection<ConfigDisplay>();
            foreach (var item in _mainVm.Core.DisplayConfigs)
            {
                // Each subscription made here is undone in Cleanup, which walks the repository
                // list as it is at that time.
                item.Changed += OnConfigChanged;
                _configs.Add(item.Data);
            }
            _mainVm.Core.DisplayConfigsAdded += OnDisplayConfigsAdded;
            _mainVm.Core.DisplayConfigsRemoved += OnDisplayConfigsRemoved;

            _parameter.ValueChanged += OnParameterValueChanged;
        }

        public override void Cleanup()
        {
            foreach (var item in _mainVm.Core.DisplayConfigs)
            {
                item.Changed -= OnConfigChanged;
            }

            _mainVm.Core.DisplayConfigsAdded -= OnDisplayConfigsAdded;
            _mainVm.Core.DisplayConfigsRemoved -= OnDisplayConfigsRemoved;

            _parameter.ValueChanged -= OnParameterValueChanged;
            _timerActiveCalendar?.Dispose();

            base.Cleanup();
        }

        public ConfigDisplay SelectedConfig
        {
            get { return _selectConfig; }
            set
            {
                if (_selectConfig != value)
                {
                    _selectConfig = value;
                    // Null clears the selection without touching the parameter, so the device
                    // bytes are left as they were.
                    if(_selectConfig != null)
                    {
                        byte[] bytes;
                        // Writing the bytes raises the parameter's change handling, so a detection
                        // follows about 200 ms later and settles the selection on the matching
                        // entry.
                        DisplayConfigsConverter.ToDlmsData(_selectConfig, _parameter.GetDevice(), out bytes);
                        _parameter.Value = bytes;
                    }
                  RaisePropertyChanged(nameof(SelectedConfig));
                }
            }
        }

        public ObservableCollection<ConfigDisplay> Configs
        {
            get { return _configs; }
        }

        public ConfigDisplay Config
        {
            get { return _config; }
            set
            {
                if (_config != value)
                {
                    _config = value;
                    RaisePropertyChanged(nameof(Config));
                }
                // Raised even when the value is unchanged, so the bound name is refreshed every
                // time the setter runs.
                RaisePropertyChanged(nameof(CalendarName));
            }
        }

        public string CalendarName
        {
            get { return _config?.Name; }
        }

        public ICommand ShowCommand
        {
            get { return _showCommand ?? (_showCommand = new RelayCommand(Show, CanShow)); }
        }

        /// <summary>
        /// Sets the field directly instead of going through SelectedConfig, so the detected config
        /// is not converted and written back into the parameter, which would start another
        /// detection.
        /// </summary>
        internal void SetDisplayConfigFromDevice(ConfigDisplay detecteedConfig)
        {
            _selectConfig = detecteedConfig;
            RaisePropertyChanged(nameof(SelectedConfig));
        }

        internal void DetectConfigDisplay()
        {
            if (_unknownConfig != null)
            {
                _configs.Remove(_unknownConfig);
                _unknownConfig = null;
            }

            // A null result means no repository entry matches the current bytes for this device.
            var display = _mainVm.Core.FindConfigsDisplay(_parameter.TypedValue, _parameter.GetDevice());
            if (display == null)
            {
                try
                {
                    // Conversion of unrecognised bytes can throw; the catch reports the message on
                    // the parameter and leaves nothing selected.
                    _unknownConfig = DisplayConfigsConverter.ToSunriseModel(_parameter.TypedValue);
                    _unknownConfig.Name = global::Common.Strings.Properties.Resources.UnknownDisplayConfig;
                    _configs.Add(_unknownConfig);
                    SetDisplayConfigFromDevice(_unknownConfig);
                }
                catch (Exception ex)
                {
                    _parameter.SetState(ex.Message, InfoStateEnum.Error);
                    SetDisplayConfigFromDevice(null);
                }
            }
            else
            {
                SetDisplayConfigFromDevice(display.Data);
            }
        }   

        #region ShowCommand

        private bool CanShow()
        {
            return SelectedConfig != null;
        }

        private void Show()
        {
            Dialogs.Indicators.DisplayConfigViewModel vm = new Dialogs.Indicators.DisplayConfigViewModel();
            try
            {
                // InDialog stays true for the whole modal dialog, and the finally block resets it
                // even when the conversion or the dialog throws.
                _mainVm.InDialog = true;
                DisplayConfigConverter.ToViewModel(SelectedConfig, vm, _mainVm.Core.GetAllMeasureParameters());
                PreviewConfigDisplay(SelectedConfig, vm);
            }
            finally
            {
                _mainVm.InDialog = false;
            }
        }

        private void PreviewConfigDisplay(ConfigDisplay config, Dialogs.Indicators.DisplayConfigViewModel vm)
        {
            // A config with no ids is not previewed; only an error box is shown.
            if (config.Ids.Count() == 0)
            {
                Service.MessageBox(Valnevia.Swift.Strings.Properties.Resources.DisplayConfigIsEmpty, global::Common.Strings.Properties.Resources.Error,
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }

            // Reference comparison decides whether the config already comes from the repository:
            // such configs get an OK-only preview, while the detected placeholder gets OK/Cancel
            // with the Import and Close captions.
            if (_mainVm.Core.DisplayConfigs.Any(c => ReferenceEquals(c.Data, config)))
            {
                Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewDisplayConfigTitle, MessageBoxButton.OK);
            }
            else
            {
                if (Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewDisplayConfigTitle, MessageBoxButton.OKCancel,
                        _dialogConfig) == MessageBoxResult.OK)
                {
                    // The name typed in the dialog replaces the placeholder's name before the
                    // import.
                    config.Name = vm.Name;
                    ImportDisplayConfigToRepository(config);
                }
            }
        }

        private void ImportDisplayConfigToRepository(ConfigDisplay config)
        {
            _mainVm.Core.AddConfigsDispaly(config);
        }

        #endregion

        #region SUBSCRIBE EVENTS HANDLERS

        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            if (_timerActiveCalendar != null)
                _timerActiveCalendar.Dispose();

            // Period -1 makes the timer fire once after 200 ms. For example, three value changes
            // 50 ms apart cause a single detection about 200 ms after the last one.
            _timerActiveCalendar = new System.Threading.Timer(o =>
            {
                _timerActiveCalendar = null;
                // The timer callback runs on a pool thread, so detection is marshalled to the UI
                // dispatcher, where the bound collection can be changed.
                DispatcherHelper.RunAsync(DetectConfigDisplay);
            }, null, 200, -1);
        }

        private void OnDisplayConfigsRemoved(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            e.Source.Changed -= OnConfigChanged;
            _configs.Remove(e.Source.Data);
            // Passing nulls reuses the debounce so that the selection is detected again against
            // the changed repository.
            OnParameterValueChanged(null, null);
        }

        private void OnDisplayConfigsAdded(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            e.Source.Changed += OnConfigChanged;
            _configs.Add(e.Source.Data);
            OnParameterValueChanged(null, null);
        }

        private void OnConfigChanged(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            // Drops list items whose data is no longer in the repository before the changed
            // entry's data is added again.
            RemoveDeadCalendars();
            _configs.Add(e.Source.Data);
            OnParameterValueChanged(null, null);

        }

        private void RemoveDeadCalendars()
        {
            // ToArray takes a snapshot so items can be removed from the collection during the
            // loop; the placeholder is skipped because it is never in the repository.
            var items = _configs.Where(c => c != _unknownConfig).ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                var config = items[i];
                if (_mainVm.Core.DisplayConfigs.Any(tc => tc.Data == config))
                {
                    // STILL ALIVE
                    continue;
                }

                // DEAD
                _configs.Remove(config);
            }
        }

        #endregion



    }
}
