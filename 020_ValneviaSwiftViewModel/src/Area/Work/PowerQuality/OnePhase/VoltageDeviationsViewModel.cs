/*
 * Shows one ValneviaC05 meter's prolonged voltage deviation statistics as display strings, with a
 * dash for a missing meter or a NaN value. ShowFor swaps the meter: it removes the handler from
 * the old meter's VoltageDeviations, caches the new statistics, adds the handler, then raises
 * PropertyChanged so the view re-reads. Each Changed event of the statistics raises the same
 * notifications. Cleanup removes the handler from the current meter.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.OnePhase
{
    public class VoltageDeviationsViewModel : ViewModelBase
    {
        private const string InvalidValue = "—";
        private ValneviaC05 _meter;
        private VoltageDeviations _deviations;
        public void ShowFor(ValneviaC05 meter)
        {
            // Must run before _meter is replaced, otherwise the old meter keeps calling
            // OnStatisticsChanged. Passing null is allowed and clears the display to dashes.
            Unsubscribe(_meter);
            _meter = meter;
            _deviations = _meter?.PowerQualityIndices.ProlongedEventStatistics.VoltageDeviations;
            Subscribe(_meter);
            NotifyChanges();
        }
        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }
        /// <summary>
        /// Constant text, always three decimals, e.g. 10.000; it is not raised in NotifyChanges
        /// since it never changes.
        /// </summary>
        public string NormalValue => 10d.ToString("0.000");
        /// <summary>
        /// Null statistics or a NaN value give the dash; otherwise the value has three decimals,
        /// e.g. 2.5 becomes 2.500.
        /// </summary>
        public string UNegative => _deviations is null 
                                       ? InvalidValue 
                                       : !double.IsNaN(_deviations.UNegative) 
                                           ? _deviations.UNegative.ToString("0.000") 
                                           : InvalidValue;
        public string UPositive => _deviations is null 
                                       ? InvalidValue 
                                       : !double.IsNaN(_deviations.UPositive) 
                                           ? _deviations.UPositive.ToString("0.000") 
                                           : InvalidValue;
        public string T2 => _deviations is null
                                ? InvalidValue 
                                : !double.IsNaN(_deviations.T2) 
                                    ? _deviations.T2.ToString("0.000") 
                                    : InvalidValue;
        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(UNegative));
            RaisePropertyChanged(nameof(UPositive));
            RaisePropertyChanged(nameof(T2));
        }
        private void Subscribe(ValneviaC05 meter)
        {
            if (meter is null)
            {
                return;
            }
            meter.PowerQualityIndices.ProlongedEventStatistics.VoltageDeviations.Changed += OnStatisticsChanged;
        }
        /// <summary>
        /// The event arguments are not read; the getters take the values from the cached statistics
        /// object.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<VoltageDeviations> e)
        {
            NotifyChanges();
        }
        private void Unsubscribe(ValneviaC05 meter)
        {
            if (meter is null)
            {
                return;
            }
            meter.PowerQualityIndices.ProlongedEventStatistics.VoltageDeviations.Changed -= OnStatisticsChanged;
        }
    }
}
