/*
 * Presents one three-phase meter's prolonged frequency-deviation statistics as formatted strings
 * next to two fixed reference limits. ShowFor moves the single Changed subscription from the old
 * meter's FrequencyDeviations to the new one's, and each change event refreshes all six values
 * together.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class FrequencyDeviationsViewModel : ViewModelBase
    {
        private ThreePhaseMeterDevice _meter;
        /// <summary>
        /// Taken from _meter in ShowFor so the getters can use it directly. It is null when the
        /// meter is null.
        /// </summary>
        private FrequencyDeviations _deviations;

        /// <summary>
        /// Accepts null, which clears every value to a dash instead of throwing.
        /// </summary>
        public void ShowFor(ThreePhaseMeterDevice meter)
        {
            Unsubscribe(_meter);
            _meter = meter;
            _deviations = _meter?.PowerQualityIndices.ProlongedEventStatistics.FrequencyDeviations;
            Subscribe(_meter);
            NotifyChanges();
        }

        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// Constant limits formatted to three decimals, for example 0.4 becomes "0.400", with the
        /// decimal separator taken from the current culture. NotifyChanges leaves them out because
        /// they never change.
        /// </summary>
        public string NormalValue => 0.4.ToString("0.000");
        public string NormalValue_95 => 0.2.ToString("0.000");

        /// <summary>
        /// Shows a dash both when no meter is set and when the statistic is NaN. Otherwise it shows
        /// three decimals, for example 1.5 becomes "1.500".
        /// </summary>
        public string Fv => _deviations == null ? "—" : !double.IsNaN(_deviations.Fv) ? _deviations.Fv.ToString("0.000") : "—";
        public string Fn => _deviations == null ? "—" : !double.IsNaN(_deviations.Fn) ? _deviations.Fn.ToString("0.000") : "—";
        public string Fnb => _deviations == null ? "—" : !double.IsNaN(_deviations.Fnb) ? _deviations.Fnb.ToString("0.000") : "—";
        public string Fnm => _deviations == null ? "—" : !double.IsNaN(_deviations.Fnm) ? _deviations.Fnm.ToString("0.000") : "—";
        public string T1 => _deviations == null ? "—" : !double.IsNaN(_deviations.T1) ? _deviations.T1.ToString("0.000") : "—";
        public string T2 => _deviations == null ? "—" : !double.IsNaN(_deviations.T2) ? _deviations.T2.ToString("0.000") : "—";

        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(Fv));
            RaisePropertyChanged(nameof(Fn));
            RaisePropertyChanged(nameof(Fnb));
            RaisePropertyChanged(nameof(Fnm));
            RaisePropertyChanged(nameof(T1));
            RaisePropertyChanged(nameof(T2));
        }

        private void Subscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
                meter.PowerQualityIndices.ProlongedEventStatistics.FrequencyDeviations.Changed += OnStatisticsChanged;
        }

        /// <summary>
        /// Ignores the event's payload and re-reads all six values through _deviations.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<FrequencyDeviations> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
                meter.PowerQualityIndices.ProlongedEventStatistics.FrequencyDeviations.Changed -= OnStatisticsChanged;
        }
    }
}
