/*
 * Exposes the live power-quality readings of one three-phase meter as bindable doubles and
 * refreshes the view as they change. ShowFor switches meters by detaching the handler from the old
 * meter's fourteen measures, attaching it to the new meter's measures, and raising change
 * notifications for every property. Each measure's Changed event goes to OnMeasureChanged, which
 * uses the parameter's address string to pick the single property to refresh. Hide and Cleanup
 * detach from the current meter but keep the reference, so Show can reattach to the same meter and
 * refresh it.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using System;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.ThreePhase
{
    public class CurrentDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Meter whose readings are shown. It stays null until the first ShowFor; until then every
        /// property reads 0, and Subscribe and Unsubscribe return at once.
        /// </summary>
        private ThreePhaseMeterDevice _meter;

        /// <summary>
        /// Detaches the handlers so the meter's events stop calling into this view model. The
        /// _meter reference itself is left in place.
        /// </summary>
        public override void Cleanup()
        {
            Unsubscribe(_meter);
            base.Cleanup();
        }

        /// <summary>
        /// Reattaches to the meter kept from the last ShowFor and raises notifications for every
        /// property, because readings may have changed while the handlers were detached. This is
        /// meant to follow Hide.
        /// </summary>
        public void Show()
        {
            Subscribe(_meter);
            NotifyChanges();
        }

        /// <summary>
        /// Stops listening but keeps _meter, so values freeze while hidden and Show can resume with
        /// the same meter.
        /// </summary>
        public void Hide()
        {
            Unsubscribe(_meter);
        }

        /// <summary>
        /// Each getter reads the meter's CurrentData on every call, with no caching. With no meter
        /// assigned it yields 0, so a zero is shown both for no meter and for a real zero reading.
        /// </summary>
        public double F => _meter?.PowerQualityIndices.CurrentData.F.Value ?? 0;
        public double FDeviation => _meter?.PowerQualityIndices.CurrentData.FDeviation.Value ?? 0;
        public double UaNegativeDeviation => _meter?.PowerQualityIndices.CurrentData.UaNegativeDeviation.Value ?? 0;
        public double UbNegativeDeviation => _meter?.PowerQualityIndices.CurrentData.UbNegativeDeviation.Value ?? 0;
        public double UcNegativeDeviation => _meter?.PowerQualityIndices.CurrentData.UcNegativeDeviation.Value ?? 0;
        public double UaPositiveDeviation => _meter?.PowerQualityIndices.CurrentData.UaPositiveDeviation.Value ?? 0;
        public double UbPositiveDeviation => _meter?.PowerQualityIndices.CurrentData.UbPositiveDeviation.Value ?? 0;
        public double UcPositiveDeviation => _meter?.PowerQualityIndices.CurrentData.UcPositiveDeviation.Value ?? 0;
        public double UaSteadyDeviation => _meter?.PowerQualityIndices.CurrentData.UaSteadyDeviation.Value ?? 0;
        public double UbSteadyDeviation => _meter?.PowerQualityIndices.CurrentData.UbSteadyDeviation.Value ?? 0;
        public double UcSteadyDeviation => _meter?.PowerQualityIndices.CurrentData.UcSteadyDeviation.Value ?? 0;
        public double U1SteadyDeviation => _meter?.PowerQualityIndices.CurrentData.U1SteadyDeviation.Value ?? 0;
        public double K0 => _meter?.PowerQualityIndices.CurrentData.K0.Value ?? 0;
        public double K2 => _meter?.PowerQualityIndices.CurrentData.K2.Value ?? 0;

        /// <summary>
        /// The old meter is detached before _meter is replaced; otherwise its events would keep
        /// raising notifications for a meter no longer shown. A null argument throws after that
        /// detach, so the old meter stays in _meter but is no longer listened to.
        /// </summary>
        internal void ShowFor(ThreePhaseMeterDevice meter)
        {
            Unsubscribe(_meter);
            _meter = meter ?? throw new ArgumentNullException(nameof(meter));
            Subscribe(meter);
            NotifyChanges();
        }

        /// <summary>
        /// Raises PropertyChanged for all fourteen properties at once. It is used when the meter
        /// changes or the view is shown, because then no single measure says what moved.
        /// </summary>
        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(F));
            RaisePropertyChanged(nameof(FDeviation));
            RaisePropertyChanged(nameof(UaNegativeDeviation));
            RaisePropertyChanged(nameof(UbNegativeDeviation));
            RaisePropertyChanged(nameof(UcNegativeDeviation));
            RaisePropertyChanged(nameof(UaPositiveDeviation));
            RaisePropertyChanged(nameof(UbPositiveDeviation));
            RaisePropertyChanged(nameof(UcPositiveDeviation));
            RaisePropertyChanged(nameof(UaSteadyDeviation));
            RaisePropertyChanged(nameof(UbSteadyDeviation));
            RaisePropertyChanged(nameof(UcSteadyDeviation));
            RaisePropertyChanged(nameof(U1SteadyDeviation));
            RaisePropertyChanged(nameof(K0));
            RaisePropertyChanged(nameof(K2));
        }

        /// <summary>
        /// Attaches one shared handler to each of the fourteen measures, and the handler tells them
        /// apart by parameter address. Keep this list in step with Unsubscribe: a measure attached
        /// here but not detached there keeps calling this view model after Hide or Cleanup.
        /// </summary>
        private void Subscribe(ThreePhaseMeterDevice meter)
        {
            if (meter == null) return;
            var cd = meter.PowerQualityIndices.CurrentData;

            cd.F.Changed += OnMeasureChanged;
            cd.FDeviation.Changed += OnMeasureChanged;
            cd.UaNegativeDeviation.Changed += OnMeasureChanged;
            cd.UbNegativeDeviation.Changed += OnMeasureChanged;
            cd.UcNegativeDeviation.Changed += OnMeasureChanged;
            cd.UaPositiveDeviation.Changed += OnMeasureChanged;
            cd.UbPositiveDeviation.Changed += OnMeasureChanged;
            cd.UcPositiveDeviation.Changed += OnMeasureChanged;
            cd.UaSteadyDeviation.Changed += OnMeasureChanged;
            cd.UbSteadyDeviation.Changed += OnMeasureChanged;
            cd.UcSteadyDeviation.Changed += OnMeasureChanged;
            cd.U1SteadyDeviation.Changed += OnMeasureChanged;
            cd.K0.Changed += OnMeasureChanged;
            cd.K2.Changed += OnMeasureChanged;
        }

        /// <summary>
        /// Maps the changed parameter's address to the one property it backs, so only that binding
        /// refreshes. Addresses are compared as exact strings, and an unlisted address is silently
        /// ignored. A measure added to Subscribe therefore needs a matching case here before its
        /// property ever refreshes on change.
        /// </summary>
        private void OnMeasureChanged(object sender, ParameterChangedEventArgs e)
        {
            switch (e.Parameter.Address.ToString())
            {
                case "CID=1;LN=1.0.128.59.1.255;Att=2":
                    RaisePropertyChanged(nameof(F));
                    break;
                case "CID=1;LN=1.0.128.60.1.255;Att=2":
                    RaisePropertyChanged(nameof(FDeviation));
                    break;
                case "CID=1;LN=1.0.128.61.1.255;Att=2":
                    RaisePropertyChanged(nameof(UaNegativeDeviation));
                    break;
                case "CID=1;LN=1.0.128.61.2.255;Att=2":
                    RaisePropertyChanged(nameof(UbNegativeDeviation));
                    break;
                case "CID=1;LN=1.0.128.61.3.255;Att=2":
                    RaisePropertyChanged(nameof(UcNegativeDeviation));
                    break;
                case "CID=1;LN=1.0.128.62.1.255;Att=2":
                    RaisePropertyChanged(nameof(UaPositiveDeviation));
                    break;
                case "CID=1;LN=1.0.128.62.2.255;Att=2":
                    RaisePropertyChanged(nameof(UbPositiveDeviation));
                    break;
                case "CID=1;LN=1.0.128.62.3.255;Att=2":
                    RaisePropertyChanged(nameof(UcPositiveDeviation));
                    break;
                case "CID=1;LN=1.0.128.63.1.255;Att=2":
                    RaisePropertyChanged(nameof(UaSteadyDeviation));
                    break;
                case "CID=1;LN=1.0.128.63.2.255;Att=2":
                    RaisePropertyChanged(nameof(UbSteadyDeviation));
                    break;
                case "CID=1;LN=1.0.128.63.3.255;Att=2":
                    RaisePropertyChanged(nameof(UcSteadyDeviation));
                    break;
                case "CID=1;LN=1.0.128.63.4.255;Att=2":
                    RaisePropertyChanged(nameof(U1SteadyDeviation));
                    break;
                case "CID=1;LN=1.0.128.64.1.255;Att=2":
                    RaisePropertyChanged(nameof(K0));
                    break;
                case "CID=1;LN=1.0.128.64.2.255;Att=2":
                    RaisePropertyChanged(nameof(K2));
                    break;
            }
        }

        /// <summary>
        /// Mirror of Subscribe, and null-tolerant like it so it can run before the first ShowFor.
        /// </summary>
        private void Unsubscribe(ThreePhaseMeterDevice meter)
        {
            if (meter == null) return;
            var cd = meter.PowerQualityIndices.CurrentData;

            cd.F.Changed -= OnMeasureChanged;
            cd.FDeviation.Changed -= OnMeasureChanged;
            cd.UaNegativeDeviation.Changed -= OnMeasureChanged;
            cd.UbNegativeDeviation.Changed -= OnMeasureChanged;
            cd.UcNegativeDeviation.Changed -= OnMeasureChanged;
            cd.UaPositiveDeviation.Changed -= OnMeasureChanged;
            cd.UbPositiveDeviation.Changed -= OnMeasureChanged;
            cd.UcPositiveDeviation.Changed -= OnMeasureChanged;
            cd.UaSteadyDeviation.Changed -= OnMeasureChanged;
            cd.UbSteadyDeviation.Changed -= OnMeasureChanged;
            cd.UcSteadyDeviation.Changed -= OnMeasureChanged;
            cd.U1SteadyDeviation.Changed -= OnMeasureChanged;
            cd.K0.Changed -= OnMeasureChanged;
            cd.K2.Changed -= OnMeasureChanged;
        }
    }
}
