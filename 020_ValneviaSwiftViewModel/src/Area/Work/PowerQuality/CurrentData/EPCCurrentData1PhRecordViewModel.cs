/*
 * Exposes one device's one-phase current-data readings (frequency, its deviation and three voltage
 * deviations) as bindable properties for a record row. The constructor subscribes to the Changed
 * event of each of the five underlying parameters. Any single change raises PropertyChanged for
 * all five properties, so the view re-reads every value. Cleanup removes those five subscriptions.
 * Until it is called, each parameter's event holds a reference to this view model.
 */
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.CurrentData
{
    using CurrentData = Valnevia.Swift.Model.Objects.Devices.PowerQuality.OnePhase.CurrentData;

    public class EPCCurrentData1PhRecordViewModel : ViewModelBase
    {
        private readonly CurrentData _currentData;
        public Device Device { get; }
        /// <summary>
        /// Computed once in the constructor, so a later change of the device's name or address is
        /// not reflected here.
        /// </summary>
        public string DeviceName { get; }
        public double Frequency => _currentData.Frequency.Value;
        public double FrequencyDeviation => _currentData.FrequencyDeviation.Value;
        public double UNegativeDeviation => _currentData.UNegativeDeviation.Value;
        public double UPositiveDeviation => _currentData.UPositiveDeviation.Value;
        /// <summary>
        /// Exposed under a different name than its source parameter: it reads USteadyDeviation.
        /// </summary>
        public double UStableDeviation => _currentData.USteadyDeviation.Value;
        public override void Cleanup()
        {
            _currentData.Frequency.Changed -= ParameterChanged;
            _currentData.FrequencyDeviation.Changed -= ParameterChanged;
            _currentData.UNegativeDeviation.Changed -= ParameterChanged;
            _currentData.UPositiveDeviation.Changed -= ParameterChanged;
            _currentData.USteadyDeviation.Changed -= ParameterChanged;
            base.Cleanup();
        }
        internal EPCCurrentData1PhRecordViewModel(Device device, CurrentData currentData)
        {
            Device = device;
            DeviceName = device.NameOrAddress();
            _currentData = currentData;
            _currentData.Frequency.Changed += ParameterChanged;
            _currentData.FrequencyDeviation.Changed += ParameterChanged;
            _currentData.UNegativeDeviation.Changed += ParameterChanged;
            _currentData.UPositiveDeviation.Changed += ParameterChanged;
            _currentData.USteadyDeviation.Changed += ParameterChanged;
        }
        private void ParameterChanged(object sender, ParameterChangedEventArgs e) => Raise();
        private void Raise()
        {
            RaisePropertyChanged(nameof(Frequency));
            RaisePropertyChanged(nameof(FrequencyDeviation));
            RaisePropertyChanged(nameof(UNegativeDeviation));
            RaisePropertyChanged(nameof(UPositiveDeviation));
            RaisePropertyChanged(nameof(UStableDeviation));
        }
    }
}
