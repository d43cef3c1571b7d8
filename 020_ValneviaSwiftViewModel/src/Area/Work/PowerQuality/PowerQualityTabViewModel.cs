/*
 * Drives the power quality tab from the state's selected items, filtered to C05 and three-phase
 * meters. A selection change refreshes IsVisible and IsThreePhase, and pushes the C05 meters into
 * the single-phase panels only while the tab is selected; Show catches up on what was skipped.
 * Show and Hide are passed on to the three-phase panel and the event log. Read, Report and
 * ExportEventLogs act on the same filtered selection; the last two first ask for a file name, with
 * _mainVm.InDialog set while a dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.EventLogs;
using Valnevia.Swift.Model.Reports.PowerQuality;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality.CurrentData;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality.Events;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Command;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.ViewModel.Utils;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality
{
    /// <summary>
    /// The power quality tab: the three-phase panels for the first selected three-phase meter,
    /// the single-phase panels for the selected C05 meters, the power quality event log of all
    /// selected meters, the test protocol and the export of the meters' event logs.
    /// </summary>
    public class PowerQualityTabViewModel : TabViewModel
    {
        private readonly StateViewModel _state;
        private readonly CommandsViewModel _commands;
        private readonly MainViewModel _mainVm;
        /// <summary>
        /// The C05 meters last pushed to CurrentData1Ph, kept so that UpdateOnePhase can send only
        /// the meters added and removed since then.
        /// </summary>
        private ValneviaC05[] _onePhaseMeters;
        /// <summary>
        /// Created lazily by EventLog; Hide and Cleanup reach it through the field with ?. so that
        /// they never create it.
        /// </summary>
        private EventLogViewModel _eventLog;
        private RelayCommand _readCommand;
        private RelayCommand _reportCommand;
        private RelayCommand _exportEventLogsCommand;

        internal PowerQualityTabViewModel(StateViewModel state, CommandsViewModel commands, MainViewModel mainVm)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _mainVm = mainVm ?? throw new ArgumentNullException(nameof(mainVm));
            // Subscribed for the tab's whole lifetime; Cleanup removes the handler.
            _state.ChangedSelectedItems += OnSelectionChanged;
            _onePhaseMeters = new ValneviaC05[0];

            ThreePhase = new PowerQualityViewModel(state);
            VoltageDeviations1Ph = new OnePhase.VoltageDeviationsViewModel();
            VoltageSteadyDeviations1Ph = new OnePhase.VoltageSteadyDeviationsViewModel();
            CurrentData1Ph = new EPCCurrentData1PhViewModel();
            Summary = new PowerLineTestReportSummary();
        }

        public PowerQualityViewModel ThreePhase { get; }

        public OnePhase.VoltageDeviationsViewModel VoltageDeviations1Ph { get; }

        public OnePhase.VoltageSteadyDeviationsViewModel VoltageSteadyDeviations1Ph { get; }

        public EPCCurrentData1PhViewModel CurrentData1Ph { get; }

        /// <summary>
        /// Built when first shown; it follows the selection only while visible.
        /// </summary>
        public EventLogViewModel EventLog => _eventLog ?? (_eventLog = new EventLogViewModel(_state));

        /// <summary>
        /// The header of the test protocol, kept between reports.
        /// </summary>
        public PowerLineTestReportSummary Summary { get; }

        /// <summary>
        /// The first selected meter decides which panels are shown.
        /// </summary>
        public bool IsThreePhase => SelectedMeters().FirstOrDefault() is ThreePhaseMeterDevice;

        public ICommand ReadCommand => _readCommand ?? (_readCommand = new RelayCommand(Read));

        public ICommand ReportCommand => _reportCommand ?? (_reportCommand = new RelayCommand(Report));

        public ICommand ExportEventLogsCommand => _exportEventLogsCommand ?? (_exportEventLogsCommand = new RelayCommand(ExportEventLogs));

        public override void Show()
        {
            ThreePhase.Show();
            // Selection changes made while the tab was hidden were not pushed to the single-phase
            // panels, so showing the tab brings them up to date.
            UpdateOnePhase();
            EventLog.Show();
        }

        public override void Hide()
        {
            ThreePhase.Hide();
            _eventLog?.Hide();
        }

        public override void Cleanup()
        {
            _state.ChangedSelectedItems -= OnSelectionChanged;
            ThreePhase.Cleanup();
            VoltageDeviations1Ph.Cleanup();
            VoltageSteadyDeviations1Ph.Cleanup();
            CurrentData1Ph.Cleanup();
            _eventLog?.Cleanup();
            base.Cleanup();
        }

        protected override bool CalculateTabIsVisible() => SelectedMeters().Any();

        private void OnSelectionChanged()
        {
            // IsVisible is recomputed from the selection on every read, so this notification makes
            // the view query it again.
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(IsThreePhase));
            // While the tab is not selected the single-phase update waits for Show.
            if (IsSelected)
                UpdateOnePhase();
        }

        /// <summary>
        /// The statistics panels show the first selected C05; the current data list holds a record
        /// per selected C05.
        /// </summary>
        private void UpdateOnePhase()
        {
            var meters = SelectedMeters().OfType<ValneviaC05>().ToArray();
            VoltageDeviations1Ph.ShowFor(meters.FirstOrDefault());
            VoltageSteadyDeviations1Ph.ShowFor(meters.FirstOrDefault());
            // Only the difference is passed on: previously {A, B} and now {B, C} gives added {C}
            // and removed {A}, so B's record is kept.
            CurrentData1Ph.SelectedItems(meters.Except(_onePhaseMeters).ToArray(), _onePhaseMeters.Except(meters).ToArray());
            _onePhaseMeters = meters;
        }

        /// <summary>
        /// Reads the power quality indices (statistics, logs and current data) of every selected
        /// meter.
        /// </summary>
        private void Read()
        {
            foreach (var meter in SelectedMeters())
            {
                // SelectedMeters yields only C05 and three-phase meters, so the cast in the second
                // branch holds; both kinds of indices are then used as BaseObject for their read
                // addresses.
                var indices = meter is ValneviaC05 c05
                    ? (Model.Objects.BaseObject)c05.PowerQualityIndices
                    : ((ThreePhaseMeterDevice)meter).PowerQualityIndices;
                _commands.ReadParameters(meter, indices.AddressesOfAllParametersForRead);
            }
        }

        private void Report()
        {
            string fileName = AskFileName(Resources.PowerQualityReport);
            // A save dialog that was not confirmed yields null and ends here without a report.
            if (fileName == null)
                return;

            GenerateReport(fileName);
            Shell.BrowseToFile(fileName);
        }

        /// <summary>
        /// The protocol of the first selected meter: the three-phase one for a three-phase meter,
        /// the single-phase one for a C05.
        /// </summary>
        internal void GenerateReport(string fileName)
        {
            var meter = SelectedMeters().FirstOrDefault();
            // Only the first selected meter is reported; when there is none, neither branch runs.
            if (meter is ValneviaC05 c05)
                Model.Reports.PowerQuality.OnePhase.PowerLineTestReport.Generate(Summary, c05, fileName);
            else if (meter is ThreePhaseMeterDevice)
                ThreePhase.GenerateReport(Summary, fileName);
        }

        private void ExportEventLogs()
        {
            string title = Resources.ExportEventLogs;
            string fileName = AskFileName(title);
            if (fileName == null)
                return;

            // The export runs inside a modal long-operation dialog that supplies the cancellation
            // token and the progress sink; InDialog is reset in finally even if the dialog throws.
            var operation = new LongOperationViewModel(title, (token, progress) => ExportEventLogs(fileName, token, progress), true);
            _mainVm.InDialog = true;
            try
            {
                global::Dialogs.Service.ShowModal(_mainVm, operation, operation.Title, MessageBoxButton.OK, operation.Config);
            }
            finally
            {
                _mainVm.InDialog = false;
            }
        }

        /// <summary>
        /// The event logs of all selected meters into one workbook.
        /// </summary>
        internal void ExportEventLogs(string fileName, CancellationToken token, IProgress<double> progress)
        {
            // Every selected meter goes into the one workbook, in selection order.
            EventLogReport.Generate(SelectedMeters().ToArray(), fileName, token, progress);
            Shell.BrowseToFile(fileName);
        }

        private string AskFileName(string title)
        {
            _mainVm.InDialog = true;
            try
            {
                var res = global::Dialogs.Service.SaveFileDialogService(Resources.ExcelFilesFilter, false, true, title, title);
                // Null stands for a dialog that was not confirmed; both callers stop on it.
                return res.Confirmed ? res.FileName : null;
            }
            finally
            {
                _mainVm.InDialog = false;
            }
        }

        /// <summary>
        /// A null SelectedItems counts as empty; devices other than C05 and three-phase meters are
        /// dropped first, so the Cast to MeterDevice never meets another type.
        /// </summary>
        private IEnumerable<MeterDevice> SelectedMeters() =>
            (_state.SelectedItems ?? Enumerable.Empty<Base.BaseItemViewModel>())
                .OfType<DeviceViewModel>()
                .Select(d => d.GetObject())
                .Where(d => d is ValneviaC05 || d is ThreePhaseMeterDevice)
                .Cast<MeterDevice>();
    }
}
