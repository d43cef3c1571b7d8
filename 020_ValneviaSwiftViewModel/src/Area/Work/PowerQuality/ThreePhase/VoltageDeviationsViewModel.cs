/*
 * Formats the voltage deviation figures a three-phase meter keeps under its prolonged event
 * statistics as three-decimal strings for binding. ShowFor detaches from the previous meter's
 * deviation object, caches the new one in _deviations, attaches to its Changed event and raises
 * PropertyChanged for the nine measured properties. Each later Changed event repeats those
 * notifications.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class VoltageDeviationsViewModel : ViewModelBase
    {
        private ThreePhaseMeterDevice _meter;
        private VoltageDeviations _deviations;

        public void ShowFor(ThreePhaseMeterDevice meter)
        {
            Unsubscribe(_meter);
            _meter = meter;
            // With a null meter the ?. yields null and Subscribe does nothing, so every measured
            // property shows a dash until ShowFor gets a real meter.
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
        /// A constant formatted in the current culture, so it reads "10.000" or "10,000" depending
        /// on the decimal separator. It never changes, so NotifyChanges leaves it out.
        /// </summary>
        public string NormalValue => 10.0.ToString("0.000");

        /// <summary>
        /// A NaN reading shows as a dash rather than "NaN"; any other value is rounded to three
        /// places, so -1.23456 becomes "-1.235".
        /// </summary>
        public string UaNegative => _deviations == null ? "—" : (!double.IsNaN(_deviations.UaNegative) ? _deviations.UaNegative.ToString("0.000") : "—");

        public string UbNegative => _deviations == null ? "—" : (!double.IsNaN(_deviations.UbNegative) ? _deviations.UbNegative.ToString("0.000") : "—");

        public string UcNegative => _deviations == null ? "—" : (!double.IsNaN(_deviations.UcNegative) ? _deviations.UcNegative.ToString("0.000") : "—");

        public string UaPositive => _deviations == null ? "—" : (!double.IsNaN(_deviations.UaPositive) ? _deviations.UaPositive.ToString("0.000") : "—");

        public string UbPositive => _deviations == null ? "—" : (!double.IsNaN(_deviations.UbPositive) ? _deviations.UbPositive.ToString("0.000") : "—");

        public string UcPositive => _deviations == null ? "—" : (!double.IsNaN(_deviations.UcPositive) ? _deviations.UcPositive.ToString("0.000") : "—");

        public string T2a => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2a) ? _deviations.T2a.ToString("0.000") : "—");

        public string T2b => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2b) ? _deviations.T2b.ToString("0.000") : "—");

        public string T2c => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2c) ? _deviations.T2c.ToString("0.000") : "—");

        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(UaNegative));
            RaisePropertyChanged(nameof(UaPositive));
            RaisePropertyChanged(nameof(UbNegative));
            RaisePropertyChanged(nameof(UbPositive));
            RaisePropertyChanged(nameof(UcNegative));
            RaisePropertyChanged(nameof(UcPositive));
            RaisePropertyChanged(nameof(T2a));
            RaisePropertyChanged(nameof(T2b));
            RaisePropertyChanged(nameof(T2c));
        }

        private void Subscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                meter.PowerQualityIndices.ProlongedEventStatistics.VoltageDeviations.Changed += OnStatisticsChanged;
            }
        }

        private void OnStatisticsChanged(object sender, TypedEventArgs<VoltageDeviations> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                // Reaches the deviation object through the meter again rather than using
                // _deviations. It therefore detaches from whatever object the meter holds at this
                // moment.
                meter.PowerQualityIndices.ProlongedEventStatistics.VoltageDeviations.Changed -= OnStatisticsChanged;
            }
        }
    }
}
