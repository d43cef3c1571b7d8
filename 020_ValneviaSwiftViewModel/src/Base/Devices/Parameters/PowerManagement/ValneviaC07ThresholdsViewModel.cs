/*
 * Exposes a threshold view model for each of twelve power-management thresholds of a ValneviaC07
 * device. The constructor creates each one by handing the address of the threshold's measured
 * value to the base class's Add. It stores the returned object in a getter-only property, so
 * anything bound to this object sees a fixed set after construction.
 */
using Valnevia.Swift.Model;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement
{
    public class ValneviaC07ThresholdsViewModel : ThresholdsViewModelBase
    {
        /// <summary>
        /// Internal, so only this assembly creates it. It passes false to the base constructor and
        /// dereferences each threshold's Measure.Value.Address, so a null anywhere on that chain
        /// throws before the object exists.
        /// </summary>
        internal ValneviaC07ThresholdsViewModel(
            Valnevia.Swift.Model.Objects.Devices.ValneviaC07 device) : base(false)
        {
            PowerPE = Add(device.PowerManagement.Thresholds.PowerPE.Measure.Value.Address);
            PowerPEa = Add(device.PowerManagement.Thresholds.PowerPEa.Measure.Value.Address);
            PowerPEb = Add(device.PowerManagement.Thresholds.PowerPEb.Measure.Value.Address);
            PowerPEc = Add(device.PowerManagement.Thresholds.PowerPEc.Measure.Value.Address);
            PowerPEInstant = Add(device.PowerManagement.Thresholds.PowerPEInstant.Measure.Value.Address);
            PowerPEaInstant = Add(device.PowerManagement.Thresholds.PowerPEaInstant.Measure.Value.Address);
            PowerPEbInstant = Add(device.PowerManagement.Thresholds.PowerPEbInstant.Measure.Value.Address);
            PowerPEcInstant = Add(device.PowerManagement.Thresholds.PowerPEcInstant.Measure.Value.Address);
            MagneticField = Add(device.PowerManagement.Thresholds.MagneticField.Measure.Value.Address);
            Ua = Add(device.PowerManagement.Thresholds.Ua.Measure.Value.Address);
            Ub = Add(device.PowerManagement.Thresholds.Ub.Measure.Value.Address);
            Uc = Add(device.PowerManagement.Thresholds.Uc.Measure.Value.Address);
        }

        /// <summary>
        /// Per-phase thresholds a, b and c, each bound to the device member with the same name.
        /// </summary>
        public ThresholdViewModel Ua { get; }
        public ThresholdViewModel Ub { get; }
        public ThresholdViewModel Uc { get; }
        public ThresholdViewModel PowerPEInstant { get; }
        public ThresholdViewModel PowerPEaInstant { get; }
        public ThresholdViewModel PowerPEbInstant { get; }
        public ThresholdViewModel PowerPEcInstant { get; }
        public ThresholdViewModel PowerPE { get; }
        public ThresholdViewModel PowerPEa { get; }
        public ThresholdViewModel PowerPEb { get; }
        public ThresholdViewModel PowerPEc { get; }
        public ThresholdViewModel MagneticField { get; }
    }
}
