/*
 * Drives the three-phase power-quality screen by pointing its child panel view models at the first
 * three-phase meter in the current selection. Selection changes and Show both go through
 * DelayProcessing, which restarts a 300 ms one-shot timer so a burst of events leads to a single
 * update, and skips the work while hidden. When the timer fires, ProcessSelectionChange collects
 * the selected meters, calls ShowFor on the panels, and stores the list for GenerateReport.
 * Cleanup cleans up the child panels and then detaches from the selection state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;
using Valnevia.Swift.Model.Reports.PowerQuality;
using Valnevia.Swift.Model.Reports.PowerQuality.ThreePhase;
using Valnevia.Swift.ViewModel.Area.Work.PowerQuality.RandomStatistics;
using Valnevia.Swift.ViewModel.Base.Devices;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class PowerQualityViewModel : ViewModelBase
    {
        /// <summary>
        /// Selection source. The constructor subscribes to its ChangedSelectedItems event and
        /// Cleanup detaches from it.
        /// </summary>
        private readonly StateViewModel _state;
        /// <summary>
        /// Meters from the last processed selection. It starts as an empty array, so GenerateReport
        /// works before any selection is processed.
        /// </summary>
        private ThreePhaseMeterDevice[] _meters;
        private bool _isVisible;
        /// <summary>
        /// Pending one-shot timer. Each DelayProcessing call replaces it, so only the latest
        /// request fires.
        /// </summary>
        private Timer _processingTimer;

        internal PowerQualityViewModel(StateViewModel state)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            _state.ChangedSelectedItems += OnDeviceSelected;
            _meters = new ThreePhaseMeterDevice[0];

            CurrentData         = new CurrentDataViewModel();
            VoltageDeviations   = new VoltageDeviationsViewModel();
            FrequencyDeviations = new FrequencyDeviationsViewModel();
            K2             = new K2ViewModel();
            K0             = new K0ViewModel();
            VoltageSteadyDeviations = new VoltageSteadyDeviationsViewModel();


            // These three panels share GetThreePhaseRandomStats to reach a meter's random-event
            // log.
            Overvoltage        = new OvervoltageViewModel(GetThreePhaseRandomStats);
            VoltageFall        = new VoltageFallViewModel(GetThreePhaseRandomStats);
            VoltageInterruption = new VoltageInterruptionViewModel(GetThreePhaseRandomStats);

            Durations = new DurationsViewModel();
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (value == _isVisible) return;
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public CurrentDataViewModel         CurrentData         { get; }
        public VoltageDeviationsViewModel   VoltageDeviations   { get; }
        public FrequencyDeviationsViewModel FrequencyDeviations { get; }
        public K2ViewModel             K2             { get; }
        public K0ViewModel             K0             { get; }
        public VoltageSteadyDeviationsViewModel VoltageSteadyDeviations { get; }
        public OvervoltageViewModel Overvoltage { get; }
        public VoltageFallViewModel VoltageFall { get; }
        public VoltageInterruptionViewModel VoltageInterruption { get; }
        public DurationsViewModel Durations { get; }

        /// <summary>
        /// Reports only on the first meter of the last processed selection. It writes nothing when
        /// that selection was empty or no timer has fired yet.
        /// </summary>
        internal void GenerateReport(PowerLineTestReportSummary summary, string fileName)
        {
            var meter = _meters.FirstOrDefault();
            if (meter == null) return;
            PowerLineTestReport.Generate(summary, meter, fileName);
        }

        /// <summary>
        /// Only clears the flag. Child panels keep their subscriptions, and a pending timer
        /// callback returns early.
        /// </summary>
        public void Hide()
        {
            IsVisible = false;
        }

        /// <summary>
        /// The flag must be set first, because DelayProcessing does nothing while the screen is
        /// hidden. This delayed refresh also picks up selection changes made while hidden.
        /// </summary>
        public void Show()
        {
            IsVisible = true;
            DelayProcessing();
        }

        public override void Cleanup()
        {
            CurrentData.Cleanup();
            VoltageDeviations.Cleanup();
            FrequencyDeviations.Cleanup();
            K2.Cleanup();
            K0.Cleanup();

            VoltageSteadyDeviations.Cleanup();

            Overvoltage.Cleanup();
            VoltageFall.Cleanup();
            VoltageInterruption.Cleanup();

            _state.ChangedSelectedItems -= OnDeviceSelected;
            base.Cleanup();
        }

        private RandomStatisticsEventLog GetThreePhaseRandomStats(MeterDevice m)
        {
            // Yields null for any meter that is not a ThreePhaseMeterDevice, and for null.
            return (m as ThreePhaseMeterDevice)?.PowerQualityIndices.RandomEventStatistics;
        }



        private void OnDeviceSelected()
        {
            DelayProcessing();
        }

        /// <summary>
        /// Disposing the previous timer first collapses repeated calls: calls at 0 ms and 200 ms
        /// leave one callback at about 500 ms. The callback runs on a thread-pool thread.
        /// </summary>
        private void DelayProcessing()
        {
            _processingTimer?.Dispose();
            if (!IsVisible) return;
            _processingTimer = new Timer(o =>
            {
                ProcessSelectionChange();
            }, null, 300, Timeout.Infinite);
        }

        /// <summary>
        /// Re-checks IsVisible because the screen may have been hidden during the delay. With an
        /// empty selection the panels keep the previous meter, but _meters still becomes empty.
        /// </summary>
        private void ProcessSelectionChange()
        {
            _processingTimer?.Dispose();
            if (!IsVisible) return;
            var selectedMeters = SelectedDevices.ToArray();


            if (selectedMeters.Length != 0)
            {
                // Only the first three-phase meter is shown, even when several are selected.
                var meter = selectedMeters[0];
                    CurrentData.ShowFor(meter);
                    VoltageDeviations.ShowFor(meter);
                    FrequencyDeviations.ShowFor(meter);
                    K2.ShowFor(meter);
                    K0.ShowFor(meter);

                    VoltageSteadyDeviations.ShowFor(meter);

                    Overvoltage.ShowFor(meter);
                    VoltageFall.ShowFor(meter);
                    VoltageInterruption.ShowFor(meter);

                    Durations.Update(meter?.PowerQualityIndices.ProlongedEventStatistics);
                
            }
            _meters = selectedMeters;
        }

        /// <summary>
        /// Lazily keeps the selected DeviceViewModels that wrap a ThreePhaseMeterDevice, in
        /// selection order. It yields nothing when SelectedItems is null.
        /// </summary>
        private IEnumerable<ThreePhaseMeterDevice> SelectedDevices
        {
            get
            {
                if (_state.SelectedItems != null)
                {
                    foreach (var dvm in _state.SelectedItems
                        .Where(si => si is DeviceViewModel)
                        .Cast<DeviceViewModel>()
                        .Where(d => d.GetObject() is ThreePhaseMeterDevice)
                        .Select(dvm => (ThreePhaseMeterDevice)dvm.GetObject()))
                    {
                        yield return dvm;
                    }
                }
            }
        }
    }
}
