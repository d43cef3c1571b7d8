/*
 * Tracks which stored tariff calendar matches the device's active day, week and season profiles,
 * and offers it for preview or import. Changes to any of the three profiles, to any stored
 * calendar, or to the core's calendar list all lead to OnActiveTariffCalendarChanged, which
 * restarts a one-shot 200 ms timer. When the timer fires, DetectActiveTariffCalendar runs on the
 * UI dispatcher and sets Calendar, either to the stored match or to a calendar rebuilt from the
 * raw profile bytes. ShowCommand then opens a preview dialog, and a calendar not found in the core
 * can be named and added to it. Cleanup removes the event handlers and disposes a pending timer.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Dialogs;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Data.Tariffs;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Valnevia.Swift.Strings;
using Valnevia.Swift.ViewModel.Dialogs.Tariffs;
using System.Linq;
using Valnevia.Controls.Smart.ViewModel;
using GalaSoft.MvvmLight.Threading;
using CalendarViewModel = Valnevia.Swift.ViewModel.Dialogs.Tariffs.CalendarViewModel;
using CalendarConverter = Valnevia.Swift.Model.Objects.Devices.Tariffs.CalendarConverter;
using TariffCalendar = Valnevia.Data.Tariffs.TariffCalendar;
using Common.Strings.Properties;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Tariffs
{
    public class ActiveTariffCalendarViewModel : CompositedParameterViewModel
    {
        /// <summary>
        /// Debounce timer for detection; it is null when no detection is pending and is replaced on
        /// every change.
        /// </summary>
        private Timer _timerActiveCalendar;
        private readonly MainViewModel _mainVm;
        private RelayCommand _showCommand;
        private readonly TariffsViewModel _tariffVm;
        /// <summary>
        /// Relabels the dialog's confirm and cancel buttons with the Import and Close resource
        /// titles for the import offer.
        /// </summary>
        private Config _dialogConfig;
        /// <summary>
        /// Calendar currently shown as active; it is null before the first detection and after a
        /// failed one.
        /// </summary>
        private TariffCalendar _calendar;

        internal ActiveTariffCalendarViewModel(TariffsViewModel tariffVm, MainViewModel mainVm)
            : base(Resources.ActiveTariffCalendar, string.Empty, tariffVm.ActiveDayProfile, tariffVm.ActiveWeekProfile, tariffVm.ActiveSeasonProfile)
        {
            _tariffVm = tariffVm;
            _mainVm = mainVm;
            _dialogConfig = new Config { ConfirmButtonTitle = Resources.Import, CancelButtonTitle = Resources.Close };
            // Each calendar already in the core is watched, because editing one can change which
            // calendar matches the device profiles; calendars added later are subscribed in
            // OnTariffCalendarAdded.
            foreach (Valnevia.Swift.Model.Objects.TariffCalendar calendar in _mainVm.Core.TariffCalendars)
            {
                calendar.Changed += OnCalendarChanged;
            }
            _mainVm.Core.TariffCalendarAdded += OnTariffCalendarAdded;
            _mainVm.Core.TariffCalendarRemoved += OnTariffCalendarRemoved;
            _tariffVm.ActiveDayProfile.ValueChanged += OnActiveTariffCalendarChanged;
            _tariffVm.ActiveWeekProfile.ValueChanged += OnActiveTariffCalendarChanged;
            _tariffVm.ActiveSeasonProfile.ValueChanged += OnActiveTariffCalendarChanged;
        }

        public override void Cleanup()
        {
            // Walks the core's current list, which equals the subscribed set because the add and
            // remove handlers below subscribe and unsubscribe in step with it.
            foreach (Valnevia.Swift.Model.Objects.TariffCalendar calendar in _mainVm.Core.TariffCalendars)
            {
                calendar.Changed -= OnCalendarChanged;
            }
            _mainVm.Core.TariffCalendarAdded -= OnTariffCalendarAdded;
            _mainVm.Core.TariffCalendarRemoved -= OnTariffCalendarRemoved;
            _tariffVm.ActiveDayProfile.ValueChanged -= OnActiveTariffCalendarChanged;
            _tariffVm.ActiveWeekProfile.ValueChanged -= OnActiveTariffCalendarChanged;
            _tariffVm.ActiveSeasonProfile.ValueChanged -= OnActiveTariffCalendarChanged;
            _timerActiveCalendar?.Dispose();

            base.Cleanup();
        }

        public TariffCalendar Calendar
        {
            get
            {
                return _calendar;
            }
            set
            {
                if (!ReferenceEquals(_calendar, value))
                {
                    _calendar = value;
                    RaisePropertyChanged(nameof(Calendar));
                }
                // CalendarName is raised even when the same object is assigned again, so a name
                // changed on that object, for example by the import dialog, still reaches the
                // view.
                RaisePropertyChanged(nameof(CalendarName));
            }
        }

        public string CalendarName => _calendar?.Name;
        public ICommand ShowCommand => _showCommand ?? (_showCommand = new RelayCommand(Show, CanShow));

        /// <summary>
        /// Runs on the UI thread after the debounce timer fires. FindTariffCalendar gets the three
        /// raw profile values. With no stored match, the bytes are converted to a model calendar,
        /// which is named TariffCalendarIsEmpty if any of its day, week or season lists is empty
        /// and UnknownTariffCalendar otherwise. For example, profiles that decode to 2 days, 1 week
        /// and 0 seasons get the empty name and leave ShowCommand disabled.
        /// </summary>
        internal void DetectActiveTariffCalendar()
        {            
            try
            {
                var tariffCalendar = _mainVm.Core.FindTariffCalendar(_tariffVm.ActiveDayProfile.TypedValue, _tariffVm.ActiveWeekProfile.TypedValue, _tariffVm.ActiveSeasonProfile.TypedValue);
                TariffCalendar calendarData;
                if (tariffCalendar == null)
                {
                    calendarData = CalendarConverter.ToSunriseModel(_tariffVm.ActiveDayProfile.TypedValue, _tariffVm.ActiveWeekProfile.TypedValue, _tariffVm.ActiveSeasonProfile.TypedValue);
                    if (calendarData.Days.Count == 0 || calendarData.Weeks.Count == 0 || calendarData.Seasons.Count == 0)
                    {
                        calendarData.Name = Valnevia.Swift.Strings.Properties.Resources.TariffCalendarIsEmpty;
                    }
                    else
                    {
                        calendarData.Name = Resources.UnknownTariffCalendar;
                    }
                }
                else
                {
                    calendarData = tariffCalendar.Data;
                }
                Calendar = calendarData;
            }
            catch (Exception e)
            {
                // A lookup or conversion failure clears the calendar and reports the message on
                // the day profile parameter only.
                Calendar = null;
                _tariffVm.ActiveDayProfile.SetState(e.Message, InfoStateEnum.Error);                
            }
            // Updates the command's enabled state for the new calendar; this is skipped when the
            // command has not been created yet.
            _showCommand?.RaiseCanExecuteChanged();
        }

        private bool CanShow()
        {
            // Uses the same emptiness rule as detection: a calendar with no days, no weeks or no
            // seasons cannot be previewed.
            return _calendar != null && _calendar.Days.Count != 0 && _calendar.Weeks.Count != 0 && _calendar.Seasons.Count != 0;
        }

        private void Show()
        {
            try
            {
                CalendarViewModel vm = new CalendarViewModel {IsPreview = true};
                try
                {
                    // InDialog stays true for the whole modal dialog. The finally block resets it
                    // and cleans up the dialog view model even if conversion or the dialog throws,
                    // and the outer catch turns the exception into an error message.
                    _mainVm.InDialog = true;
                    Valnevia.Swift.ViewModel.Dialogs.Tariffs.CalendarConverter.ToViewModel(Calendar, vm);
                    PreviewTariffCalendar(Calendar, vm);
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
            if (calendar.Days.Count == 0 || calendar.Weeks.Count == 0 || calendar.Seasons.Count == 0)
            {
                Service.MessageBox(Valnevia.Swift.Strings.Properties.Resources.TariffCalendarIsEmpty, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                return;
            }
            // A calendar already in the core, found by comparing with ==, opens with only an OK
            // button. Any other calendar is offered for import under the Import and Close titles,
            // with an editable name preset to ActiveTariffCalendar.
            if (_mainVm.Core.TariffCalendars.Any(c => c.Data == calendar))
            {
                //уже в базе
                Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewActiveTariffCalendarTitle, MessageBoxButton.OK);
            }
            else
            {
                //нет в базе - можно импортировать
                vm.Name = Resources.ActiveTariffCalendar;
                if (Service.ShowModal(null, vm, Valnevia.Swift.Strings.Properties.Resources.PreviewActiveTariffCalendarTitle, MessageBoxButton.OKCancel, _dialogConfig) == MessageBoxResult.OK)
                {
                    // The name typed in the dialog is written onto the calendar object itself
                    // before it is added to the core.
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
            // An edit to any stored calendar can change the match, so it restarts detection just
            // as a profile change does.
            OnActiveTariffCalendarChanged(null, null);
        }

        /// <summary>
        /// Debounces detection. Each call disposes the pending timer and starts a one-shot timer
        /// with a 200 ms delay and no period, so three profile changes arriving within 200 ms of
        /// each other lead to a single detection 200 ms after the last one. The callback runs on a
        /// thread-pool thread, so detection is queued to the UI dispatcher.
        /// </summary>
        private void OnActiveTariffCalendarChanged(object sender, EventArgs e)
        {
            _timerActiveCalendar?.Dispose();
            _timerActiveCalendar = new Timer(o =>
            {
                // Clears the field before queuing the work, so Cleanup and later changes find no
                // pending timer.
                _timerActiveCalendar = null;
                DispatcherHelper.RunAsync(DetectActiveTariffCalendar);
            }, null, 200, -1);
        }


        private void OnTariffCalendarAdded(object sender, TypedEventArgs<Valnevia.Swift.Model.Objects.TariffCalendar> e)
        {
            // A new calendar gets the same Changed subscription as those present at construction,
            // and the list change itself also triggers detection.
            e.Source.Changed += OnCalendarChanged;
            OnActiveTariffCalendarChanged(null, null);
        }

        private void OnTariffCalendarRemoved(object sender, TypedEventArgs<Valnevia.Swift.Model.Objects.TariffCalendar> e)
        {
            e.Source.Changed -= OnCalendarChanged;
            OnActiveTariffCalendarChanged(null, null);
        }

    }
}
