/*
 * Exposes one threshold view model for each power-management threshold of a ValneviaC04 device.
 * Each one comes from passing the address of that threshold's measured value to the base class's
 * Add. The constructor does all the work: it walks the device's threshold group in a fixed order
 * and stores each result in a getter-only property, so the set of thresholds cannot change once
 * the object exists.
 */
using Valnevia.Swift.Model;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement
{
    public class ValneviaC04ThresholdsViewModel : ThresholdsViewModelBase
    {
        /// <summary>
        /// Internal, so only code in this assembly can build it. It passes false to the base
        /// constructor and dereferences each Measure.Value.Address, so a null anywhere on that
        /// chain throws before construction finishes.
        /// </summary>
        internal ValneviaC04ThresholdsViewModel(
            Valnevia.Swift.Model.Objects.Devices.ValneviaC04 device) : base(false)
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
