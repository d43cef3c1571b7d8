/*
 * Shows a three-phase meter's K2 statistics as text for binding. ShowFor switches to a meter,
 * moves the Changed subscription from the old meter's K2 to the new one, and raises change
 * notifications; each later Changed event raises them again. The getters read the stored K2 on
 * every call and format with three decimals. They show a dash when there is no meter or the value
 * is NaN.
 */
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class K2ViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private ThreePhaseMeterDevice _meter;
        private K2 _k2;

        public void ShowFor(ThreePhaseMeterDevice meter)
        {
            // The old meter is detached before the field is replaced, so its K2 events no longer
            // refresh this view. A null meter leaves _k2 null, and all four values show a dash.
            Unsubscribe(_meter);
            _meter = meter;
            _k2 = _meter?.PowerQualityIndices.ProlongedEventStatistics.K2;
            Subscribe(_meter);
            NotifyChanges();
        }

        /// <summary>
        /// Removes the handler from the current meter's K2 before the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// Constant reference figures, formatted as 2.000 and 4.000 using the current culture.
        /// </summary>
        public string NormalValue_95 => 2.00.ToString("0.000");

        public string NormalValue => 4.00.ToString("0.000");


        public string ValueOf95
        {
            get
            {
                if (_k2 == null) { return "—"; }
                // A value of 0.5 is shown as 0.500, and NaN falls through to the dash.
                if (!double.IsNaN(_k2.ValueOf95)) { return _k2.ValueOf95.ToString("0.000"); }
                return "—";
            }
        }

        public string Value
        {
            get
            {
                if (_k2 == null) { return "—"; }
                // This property shows the K2 maximum rather than the 95 percent value.
                if (!double.IsNaN(_k2.Max)) { return _k2.Max.ToString("0.000"); }
                return "—";
            }
        }

        public string T1
        {
            get
            {
                if (_k2 == null) { return "—"; }
                if (!double.IsNaN(_k2.T1)) { return _k2.T1.ToString("0.000"); }
                return "—";
            }
        }

        public string T2
        {
            get
            {
                if (_k2 == null) { return "—"; }
                if (!double.IsNaN(_k2.T2)) { return _k2.T2.ToString("0.000"); }
                return "—";
            }
        }

        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(ValueOf95));
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(T1));
            RaisePropertyChanged(nameof(T2));
        }

        private void Subscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                meter.PowerQualityIndices.ProlongedEventStatistics.K2.Changed += OnStatisticsChanged;
            }
        }

        /// <summary>
        /// Any change to K2 raises all four display properties, since they are computed on read.
        /// </summary>
        private void OnStatisticsChanged(object sender, TypedEventArgs<K2> e)
        {
            NotifyChanges();
        }

        private void Unsubscribe(ThreePhaseMeterDevice meter)
        {
            if (meter != null)
            {
                meter.PowerQualityIndices.ProlongedEventStatistics.K2.Changed -= OnStatisticsChanged;
            }
        }
    }
}
