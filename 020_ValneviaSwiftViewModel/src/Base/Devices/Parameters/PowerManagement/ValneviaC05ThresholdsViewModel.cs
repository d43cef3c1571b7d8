/*
 * Exposes threshold view models for a ValneviaC05 device. The constructor builds each one by
 * passing the threshold's measured-value address to the base class's Add and keeps the result in a
 * getter-only property.
 */
using Valnevia.Swift.Model;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement
{
    public class ValneviaC05ThresholdsViewModel : ThresholdsViewModelBase
    {
        internal ValneviaC05ThresholdsViewModel(
            Valnevia.Swift.Model.Objects.Devices.ValneviaC05 device) : base(true)
        {
            PowerPE = Add(device.PowerManagement.Thresholds.PowerPE.Measure.Value.Address);
            PowerPEInstant = Add(device.PowerManagement.Thresholds.PowerPEInstant.Measure.Value.Address);
            MagneticField = Add(device.PowerManagement.Thresholds.MagneticField.Measure.Value.Address);
            Idiff = Add(device.PowerManagement.Thresholds.Idiff.Measure.Value.Address);
            // The single U property is bound to the device's Ua threshold, so it follows that
            // member's address.
            U = Add(device.PowerManagement.Thresholds.Ua.Measure.Value.Address);
        }

        public ThresholdViewModel U { get; }
        public ThresholdViewModel PowerPEInstant { get; }
        public ThresholdViewModel PowerPE { get; }
        public ThresholdViewModel MagneticField { get; }
        public ThresholdViewModel Idiff { get; }
    }
}
