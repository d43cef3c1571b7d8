/*
 * Formats the steady voltage deviation figures of a three-phase meter's prolonged event statistics
 * as three-decimal strings for binding. There are four groups named a, b, c and 1, each with v, n,
 * nb and nm values and two T figures, twenty-four measured properties in all, plus two fixed
 * reference values. ShowFor moves the Changed subscription from the previous meter's object to the
 * new meter's, caches that object in _deviations and raises PropertyChanged for the twenty-four
 * measured properties. Each later Changed event does the same.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class VoltageSteadyDeviationsViewModel : ViewModelBase
    {
        private ThreePhaseMeterDevice _meter;
        private VoltageSteadyDeviations _deviations;

        public void ShowFor(ThreePhaseMeterDevice meter)
        {
            // Must run before _meter is overwritten, because the old meter is the only route
            // Unsubscribe has to the object the handler was attached to.
            Unsubscribe(_meter);
            _meter = meter;
            // A null meter gives null here and Subscribe skips it, so every measured property
            // shows a dash until ShowFor receives a real meter.
            _deviations = _meter?.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations;
            Subscribe(_meter);
            NotifyChanges();
        }

        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// Both references are constants formatted in the current culture, giving "10.000" and
        /// "5.000" where the separator is a dot. They never change, so NotifyChanges does not raise
        /// them.
        /// </summary>
        public string NormalValue => 10.0.ToString("0.000");
        public string NormalValue_95 => 5.0.ToString("0.000");

        /// <summary>
        /// Each measured property follows the same rule: a dash when no meter is shown or the
        /// stored value is NaN, otherwise the value rounded to three decimals. For example, 1.23456
        /// shows as "1.235" and 0.0004 as "0.000".
        /// </summary>
        public string Uav => _deviations == null ? "—" : (!double.IsNaN(_deviations.Uav) ? _deviations.Uav.ToString("0.000") : "—");

        public string Uan => _deviations == null ? "—" : (!double.IsNaN(_deviations.Uan) ? _deviations.Uan.ToString("0.000") : "—");
        
        public string Uanb => _deviations == null ? "—" : (!double.IsNaN(_deviations.Uanb) ? _deviations.Uanb.ToString("0.000") : "—");
        
        public string Uanm => _deviations == null ? "—" : (!double.IsNaN(_deviations.Uanm) ? _deviations.Uanm.ToString("0.000") : "—");

        public string T1a => _deviations == null ? "—" : (!double.IsNaN(_deviations.T1a) ? _deviations.T1a.ToString("0.000") : "—");
        
        public string T2a => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2a) ? _deviations.T2a.ToString("0.000") : "—");

        public string Ubv => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ubv) ? _deviations.Ubv.ToString("0.000") : "—");

        public string Ubn => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ubn) ? _deviations.Ubn.ToString("0.000") : "—");
        
        public string Ubnb => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ubnb) ? _deviations.Ubnb.ToString("0.000") : "—");
        
        public string Ubnm => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ubnm) ? _deviations.Ubnm.ToString("0.000") : "—");

        public string T1b => _deviations == null ? "—" : (!double.IsNaN(_deviations.T1b) ? _deviations.T1b.ToString("0.000") : "—");
        
        public string T2b => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2b) ? _deviations.T2b.ToString("0.000") : "—");

        public string Ucv => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ucv) ? _deviations.Ucv.ToString("0.000") : "—");

        public string Ucn => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ucn) ? _deviations.Ucn.ToString("0.000") : "—");
        
        public string Ucnb => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ucnb) ? _deviations.Ucnb.ToString("0.000") : "—");
        
        public string Ucnm => _deviations == null ? "—" : (!double.IsNaN(_deviations.Ucnm) ? _deviations.Ucnm.ToString("0.000") : "—");

        public string T1c => _deviations == null ? "—" : (!double.IsNaN(_deviations.T1c) ? _deviations.T1c.ToString("0.000") : "—");
        
        public string T2c => _deviations == null ? "—" : (!double.IsNaN(_deviations.T2c) ? _deviations.T2c.ToString("0.000") : "—");

        /// <summary>
        /// The 1 group repeats the pattern of the a, b and c groups and is raised last in
        /// NotifyChanges.
        /// </summary>
        public string U1v => _deviations == null ? "—" : (!double.IsNaN(_deviations.U1v) ? _deviations.U1v.ToString("0.000") : "—");

        public string U1n => _deviations == null ? "—" : (!double.IsNaN(_deviations.U1n) ? _deviations.U1n.ToString("0.000") : "—");

        public string U1nb => _deviations == null ? "—" : (!double.IsNaN(_deviations.U1nb) ? _deviations.U1nb.ToString("0.000") : "—");

        public string U1nm => _deviations == null ? "—" : (!double.IsNaN(_deviations.U1nm) ? _deviations.U1nm.ToString("0.000") : "—");

        public string T11 => _deviations == null ? "—" : (!double.IsNaN(_deviations.T11) ? _deviations.T11.ToString("0.000") : "—");

        public string T21 => _deviations == null ? "—" : (!double.IsNaN(_deviations.T21) ? _deviations.T21.ToString("0.000") : "—");

        private void NotifyChanges()
        {
            // The list must name all twenty-four measured properties; one left out keeps its
            // earlier text after ShowFor or a Changed event.
            RaisePropertyChanged(nameof(Uav));
            RaisePropertyChanged(nameof(Uan));
            RaisePropertyChanged(nameof(Uanb));
            RaisePropertyChanged(nameof(Uanm));
            RaisePropertyChanged(nameof(T1a));
            RaisePropertyChanged(nameof(T2a));
            RaisePropertyChanged(nameof(Ubv));
            RaisePropertyChanged(nameof(Ubn));
            RaisePropertyChanged(nameof(Ubnb));
            RaisePropertyChanged(nameof(Ubnm));
            RaisePropertyChanged(nameof(T1b));
            RaisePropertyChanged(nameof(T2b));
            RaisePropertyChanged(nameof(Ucv));
            RaisePropertyChanged(nameof(Ucn));
            RaisePropertyChanged(nameof(Ucnb));
            RaisePropertyChanged(nameof(Ucnm));
            RaisePropertyChanged(nameof(T1c));
            RaisePropertyChanged(nameof(T2c));
            RaisePropertyChanged(nameof(U1v));
            RaisePropertyChanged(nameof(U1n));
            RaisePropertyChanged(nameof(U1nb));
            RaisePropertyChanged(nameof(U1nm));
            RaisePropertyChanged(nameof(T11));
            RaisePropertyChanged(nameof(T21));
        }

        private void Subscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                meter.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations.Changed += OnStatisticsChanged;
            }
        }

        /// <summary>
        /// Ignores the event arguments and re-raises every measured property, because each getter
        /// reads _deviations directly.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<VoltageSteadyDeviations> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                // Reaches the object through the meter rather than through the cached _deviations.
                // Detaching therefore depends on the meter still holding the object it held when
                // Subscribe ran.
                meter.PowerQualityIndices.ProlongedEventStatistics.VoltageSteadyDeviations.Changed -= OnStatisticsChanged;
            }
        }
    }
}
