/*
 * Shows one ValneviaC05 meter's prolonged steady voltage deviation statistics as six display
 * strings, plus two constant reference values. ShowFor swaps the meter in a fixed order: it
 * removes the handler from the old meter's statistics, caches the new meter and its
 * VoltageSteadyDeviations, adds the handler, then raises PropertyChanged for the six values. A
 * Changed event of the statistics re-raises the same six notifications. Cleanup removes the
 * handler from the current meter. A null meter or a NaN value is shown as a dash.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.OnePhase
{
    public class VoltageSteadyDeviationsViewModel : ViewModelBase
    {
        /// <summary>
        /// Shown when no meter is set or a value is NaN.
        /// </summary>
        private const string InvalidValue = "—";
        private ValneviaC05 _meter;
        private VoltageSteadyDeviations _deviations;
        public void ShowFor(ValneviaC05 meter)
        {
            // Unsubscribing from the old meter first keeps one handler attached, to the meter
            // being shown; null is allowed for both the old and the new meter.
            Unsubscribe(_meter);
            _meter = meter;
            _deviations = _meter?.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations;
            Subscribe(_meter);
            NotifyChanges();
        }
        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }
        public string NormalValue => 10d.ToString("0.000");
        /// <summary>
        /// Fixed text, e.g. 5.000; like NormalValue it is not raised by NotifyChanges.
        /// </summary>
        public string NormalValue_95 => 5d.ToString("0.000");
        /// <summary>
        /// Each value getter follows the same pattern: a dash when no statistics are cached or the
        /// value is NaN, otherwise three decimals, e.g. 0.25 becomes 0.250.
        /// </summary>
        public string Uv => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.Uv) 
                                         ? _deviations.Uv.ToString("0.000") 
                                         : InvalidValue;
        public string Un => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.Un) 
                                         ? _deviations.Un.ToString("0.000") 
                                         : InvalidValue;
        public string Unb => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.Unb) 
                                         ? _deviations.Unb.ToString("0.000") 
                                         : InvalidValue;
        public string Unm => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.Unm) 
                                         ? _deviations.Unm.ToString("0.000") 
                                         : InvalidValue;
        public string T1 => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.T1) 
                                         ? _deviations.T1.ToString("0.000") 
                                         : InvalidValue;
        public string T2 => _deviations is null 
                                     ? InvalidValue 
                                     : !double.IsNaN(_deviations.T2) 
                                         ? _deviations.T2.ToString("0.000") 
                                         : InvalidValue;
        /// <summary>
        /// Raises all six together; ShowFor and OnStatisticsChanged both call it, so one statistics
        /// update refreshes every cell.
        /// </summary>
        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(Uv));
            RaisePropertyChanged(nameof(Un));
            RaisePropertyChanged(nameof(Unb));
            RaisePropertyChanged(nameof(Unm));
            RaisePropertyChanged(nameof(T1));
            RaisePropertyChanged(nameof(T2));
        }
        private void Subscribe(ValneviaC05 meter)
        {
            if (meter is null)
            {
                return;
            }
            meter.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations.Changed += OnStatisticsChanged;
        }
        private void OnStatisticsChanged(object sender, TypedEventArgs<VoltageSteadyDeviations> e)
        {
            NotifyChanges();
        }
        /// <summary>
        /// Returns early on null so that ShowFor can run with no previous meter and Cleanup with no
        /// current one.
        /// </summary>
        private void Unsubscribe(ValneviaC05 meter)
        {
            if (meter is null)
            {
                return;
            }
            meter.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations.Changed -= OnStatisticsChanged;
        }
    }
}
