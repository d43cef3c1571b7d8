/*
 * Tracks the device's passive day, week and season profiles, keeps a bindable list of calendars to
 * choose from, and lets a chosen calendar be written to those profiles. The list holds the Data of
 * each stored calendar, plus at most one placeholder rebuilt from the device bytes when no stored
 * calendar matches. Profile, calendar and list changes restart a 200 ms one-shot timer whose
 * callback queues DetectPassiveTariffCalendar on the UI dispatcher, which selects the match or the
 * placeholder without writing back. Setting SelectedTariffCalendar converts the calendar to byte
 * arrays and assigns the three profiles, and ShowCommand previews the selection and can import it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Valnevia.Data.Tariffs;
using Dialogs;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Strings;
using Valnevia.Controls.Smart.ViewModel;
using GalaSoft.MvvmLight.Threading;
using CalendarViewModel = Valnevia.Swift.ViewModel.Dialogs.Tariffs.CalendarViewModel;
using CalendarConverter = Valnevia.Swift.Model.Objects.Devices.Tariffs.CalendarConverter;
using TariffCalendar = Valnevia.Data.Tariffs.TariffCalendar;
using Common.Strings.Properties;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Tariffs
{
    public class PassiveTariffCalendarViewModel : CompositedParameterViewModel
    {
        private TariffCalendar _passiveTariffCalendar;
        private readonly TariffsViewModel _tariffVm;
        private RelayCommand _showCommand;
        private readonly MainViewModel _mainVm;
        private Config _dialogConfig;
        /// <summary>
        /// Bindable choices: the Data objects of stored calendars, plus _unknownTariffCalendar
        /// while no stored calendar matches the device profiles.
        /// </summary>
        private readonly ObservableCollection<TariffCalendar> _calendars;
        /// <summary>
        /// Placeholder built from the device profile bytes; it is the only entry whose calendar is
        /// not in the core, and it is removed at the start of each detection.
        /// </summary>
        private TariffCalendar _unknownTariffCalendar;
        /// <summary>
        /// Debounce timer for detection; it is null when none is pending.
        /// </summary>
        private Timer _timerPassiveCalendar;

        internal PassiveTariffCalendarViewModel(TariffsViewModel tariffVm, MainViewModel mainVm)
            : base(Resources.PassiveTariffCalendar, string.Empty, tariffVm.PassiveDayProfile, tariffVm.PassiveWeekProfile, tariffVm.PassiveSeasonProfile)
        {
            _tariffVm = tariffVm;
            _mainVm = mainVm;
            _dialogConfig = new Config { ConfirmButtonTitle = Resources.Import, CancelButtonTitle = Resources.Close };
            _mainVm.Core.TariffCalendarAdded += OnTariffCalendarAdded;
            _mainVm.Core.TariffCalendarRemoved += OnTariffCalendarRemoved;
            _tariffVm.PassiveDayProfile.ValueChanged += OnPassiveTariffCalendarChanged;
            _tariffVm.PassiveWeekProfile.ValueChanged += OnPassiveTariffCalendarChanged;
            _tariffVm.PassiveSeasonProfile.ValueChanged += OnPassiveTariffCalendarChanged;
            _calendars = new ObservableCollection<TariffCalendar>();
            // Watches each existing calendar for edits and seeds the list with its Data; later
            // additions and removals are mirrored in OnTariffCalendarAdded and
            // OnTariffCalendarRemoved.
            foreach (Valnevia.Swift.Model.Objects.TariffCalendar calendar in _mainVm.Core.TariffCalendars)
            {
                calendar.Changed += OnCalendarChanged;
                _calendars.Add(calendar.Data);
            }
        }

        public override void Cleanup()
        {
            foreach (Valnevia.Swift.Model.Objects.TariffCalendar calendar in _mainVm.Core.TariffCalendars)
            {
                calendar.Changed -= OnCalendarChanged;
            }
            _mainVm.Core.TariffCalendarAdded -= OnTariffCalendarAdded;
            _mainVm.Core.TariffCalendarRemoved -= OnTariffCalendarRemoved;
            _tariffVm.PassiveDayProfile.ValueChanged -= OnPassiveTariffCalendarChanged;
            _tariffVm.PassiveWeekProfile.ValueChanged -= OnPassiveTariffCalendarChanged;
            _tariffVm.PassiveSeasonProfile.ValueChanged -= OnPassiveTariffCalendarChanged;
            _timerPassiveCalendar?.Dispose();

            base.Cleanup();
        }

        public TariffCalendar SelectedTariffCalendar
        {
            get
            {
                return _passiveTariffCalendar;
            }
            set
            {
                if (!ReferenceEquals(_passiveTariffCalendar, value))
                {
                    _passiveTariffCalendar = value;

                    // A selected calendar is converted by CalendarConverter.ToDlmsData into three
                    // byte arrays, which are assigned to the passive profile parameters. A null
                    // selection is stored and raised but leaves the profiles unchanged.
                    if (_passiveTariffCalendar != null)
                    {
                        byte[] dayProfile;
                        byte[] weekProfile;
                        byte[] seasonProfile;
                        CalendarConverter.ToDlmsData(_passiveTariffCalendar, out dayProfile, out weekProfile, out seasonProfile);                        
                        _tariffVm.PassiveDayProfile.Value = dayProfile;
                        _tariffVm.PassiveWeekProfile.Value = weekProfile;
                        _tariffVm.PassiveSeasonProfile.Value = seasonProfile;
                    }

                    RaisePropertyChanged(nameof(SelectedTariffCalendar));
                }
            }
        }

        public IEnumerable<TariffCalendar> TariffCalendars
        {
            get
            {
                return _calendars;
            }
        }

        public ICommand ShowCommand => _showCommand ?? (_showCommand = new RelayCommand(Show, CanShow));

        /// <summary>
        /// Sets the selection without going through the setter, so a calendar found from the device
        /// is not converted and written back to the profiles.
        /// </summary>
        internal void SetTariffCalendarFromDevice(TariffCalendar detectedTariffCalendar)
        {
            _passiveTariffCalendar = detectedTariffCalendar;
            RaisePropertyChanged(nameof(SelectedTariffCalendar));   
        }

        private bool CanShow()
        {
            // Only a non-null selection is required; no day, week or season count is checked here.
            return SelectedTariffCalendar != null;
        }

        private void Show()
        {
            try
            {
                CalendarViewModel vm = new CalendarViewModel {IsPreview = true};
                try
                {
                    // InDialog covers the modal dialog. The finally block resets it and cleans up
                    // the dialog view model on success or failure, and errors are shown by the
                    // outer catch.
                    _mainVm.InDialog = true;
                    Valnevia.Swift.ViewModel.Dialogs.Tariffs.CalendarConverter.ToViewModel(SelectedTariffCalendar, vm);
                    PreviewTariffCalendar(SelectedTariffCalendar, vm);
                }
                finally
                {
                    vm.Cleanup();
                    _mainVm.InDialog = false;
                }
            }
            catch (Exception e)
            {
                Service.ShowError(e.Message);
            }

        }

        private void PreviewTariffCalendar(TariffCalendar calendar, CalendarViewModel vm)
        {
            // A calendar already in the core, found by comparing with ==, opens in a view-only
            // dialog. Any other selection is offered for import, with an editable name preset to
            // PassiveTariffCalendar.
            if (_mainVm.Core.TariffCalendars.Any(c => c.Data == calendar))
            {
                //уже в базе
                Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewPassiveTariffCalendarTitle, MessageBoxButton.OK);
            }
            else
            {
                //нет в базе - можно импортировать
                vm.Name = Resources.PassiveTariffCalendar;
                if (Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewPassiveTariffCalendarTitle, MessageBoxButton.OKCancel, _dialogConfig) == MessageBoxResult.OK)
                {
                    // The name typed in the dialog is written onto the calendar object before it
                    // is added to the core.
                    calendar.Name = vm.Name;
                    ImportTariffCalendarToRepository(calendar);
                }
            }
        }

        private void ImportTariffCalendarToRepository(TariffCalendar calendarData)
        {
            _mainVm.Core.AddTariffCalendar(calendarData);
        }

        private void OnCalendarChanged(object sender, TypedEventArgs<Valnevia.Swift.Model.Objects.TariffCalendar> e)
        {
            // Pruning runs first, so entries that no longer match any stored calendar's Data are
            // dropped before the sender's current Data is appended; detection is then restarted.
            RemoveDeadCalendars();
            _calendars.Add(e.Source.Data);
            OnPassiveTariffCalendarChanged(null, null);
        }

        private void RemoveDeadCalendars()
        {
            // Snapshots the list into an array and skips the placeholder, because removing from
            // _calendars while enumerating it would throw. For example, with [A, B, U], where U is
            // the placeholder and the core holds calendars whose Data are A and C, only B is
            // removed.
            var calendars = _calendars.Where(c => !ReferenceEquals(c, _unknownTariffCalendar)).ToArray();
            for (int i = 0; i < calendars.Length; i++)
            {
                var calendar = calendars[i];
                var exists = _mainVm.Core.TariffCalendars.Any(tc => tc.Data == calendar);
                if (!exists)
                {
                    _calendars.Remove(calendar);
                }
            }
        }

        private void DetectPassiveTariffCalendar()
        {            
            // Drops the previous placeholder first, so the list never holds more than one.
            if (_unknownTariffCalendar != null)
            {
                _calendars.Remove(_unknownTariffCalendar);
                _unknownTariffCalendar = null;
            }
            // Looks up a stored calendar by the three raw passive profile values.
            var tariffCalendar = _mainVm.Core.FindTariffCalendar(_tariffVm.PassiveDayProfile.TypedValue, _tariffVm.PassiveWeekProfile.TypedValue, _tariffVm.PassiveSeasonProfile.TypedValue);
            if (tariffCalendar == null)
            {
                try
                {
                    // With no match, the device bytes become a new placeholder named
                    // UnknownTariffCalendar, which is added to the list and selected; an empty
                    // result is not given a separate name here.
                    _unknownTariffCalendar = CalendarConverter.ToSunriseModel(_tariffVm.PassiveDayProfile.TypedValue, _tariffVm.PassiveWeekProfile.TypedValue, _tariffVm.PassiveSeasonProfile.TypedValue);
                    _unknownTariffCalendar.Name = Resources.UnknownTariffCalendar;
                    _calendars.Add(_unknownTariffCalendar);
                    SetTariffCalendarFromDevice(_unknownTariffCalendar);
                }
                catch (Exception e)
                {
                    // When the conversion itself throws, _unknownTariffCalendar stays null, so no
                    // placeholder is listed; the error goes to the day profile parameter and the
                    // selection is cleared.
                    _tariffVm.PassiveDayProfile.SetState(e.Message, InfoStateEnum.Error);
                    SetTariffCalendarFromDevice(null);
                }
            }
            else
            {
                SetTariffCalendarFromDevice(tariffCalendar.Data);
            }
            // Updates ShowCommand's enabled state once the command has been created.
            _showCommand?.RaiseCanExecuteChanged();
        }


        private void OnTariffCalendarAdded(object sender, TypedEventArgs<Valnevia.Swift.Model.Objects.TariffCalendar> e)
        {
            // The new calendar's Data joins the list before detection runs, so it can be selected
            // if it matches the device profiles.
            _calendars.Add(e.Source.Data);
            e.Source.Changed += OnCalendarChanged;
            OnPassiveTariffCalendarChanged(null, null);          
        }

        private void OnTariffCalendarRemoved(object sender, TypedEventArgs<Valnevia.Swift.Model.Objects.TariffCalendar> e)
        {
            e.Source.Changed -= OnCalendarChanged;
            // If the removed Data was selected, the next detection replaces the selection, because
            // detection always sets it.
            _calendars.Remove(e.Source.Data);
            OnPassiveTariffCalendarChanged(null, null);
        }

        /// <summary>
        /// Uses the same debounce as the active view. Each call disposes the pending timer and
        /// starts a one-shot 200 ms timer with no period. Its thread-pool callback clears the field
        /// and queues detection on the UI dispatcher, so several changes within 200 ms of each
        /// other end in one detection.
        /// </summary>
        private void OnPassiveTariffCalendarChanged(object sender, EventArgs e)
        {
            _timerPassiveCalendar?.Dispose();
            _timerPassiveCalendar = new Timer(o =>
            {
                _timerPassiveCalendar = null;
                DispatcherHelper.RunAsync(DetectPassiveTariffCalendar);
            }, null, 200, -1);
            
        }
    }
}
