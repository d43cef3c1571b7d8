/*
 * Builds the threshold rows for a C04 meter (three-phase, so false is passed to the base) from its
 * event thresholds: per-phase voltages and currents, total and per-phase instantaneous power, T
 * and magnetic field intensity. Each row is registered through the base Add, which also creates
 * its aggregated parameters. The registration order is the order in which Thresholds lists the
 * rows.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds
{
    public class C04ThresholdsViewModel : ThresholdsViewModelBase
    {
        internal C04ThresholdsViewModel(ValneviaC04 device, CommandsViewModel commands, MainViewModel mainvm)
            : base(device, commands, mainvm, false)
        {
            Ua = Add(device.EventThresholds.Ua);
            Ub = Add(device.EventThresholds.Ub);
            Uc = Add(device.EventThresholds.Uc);
            PowerPEInstant = Add(device.EventThresholds.PowerPEInstant);
            PowerPEaInstant= Add(device.EventThresholds.PowerPEaInstant);
            PowerPEbInstant = Add(device.EventThresholds.PowerPEbInstant);
            PowerPEcInstant = Add(device.EventThresholds.PowerPEcInstant);
            Ia = Add(device.EventThresholds.Ia);
            Ib = Add(device.EventThresholds.Ib);
            Ic = Add(device.EventThresholds.Ic);
            T = Add(device.EventThresholds.T);
            MagneticFieldIntensity = Add(device.EventThresholds.MagneticFieldIntensity);
            // Only this threshold gets a coefficient of 1000.0 here; every other row keeps the
            // ThresholdViewModel default.
            MagneticFieldIntensity.Coefficient = 1000.0;
        }

        public ThresholdViewModel Ua { get; }
        
        public ThresholdViewModel Ub { get; }
      
        public ThresholdViewModel Uc { get; }
        
        public ThresholdViewModel Ia { get; }
        
        public ThresholdViewModel Ib { get; }
        
        public ThresholdViewModel Ic { get; }
        
        public ThresholdViewModel PowerPEInstant { get; }
        
        public ThresholdViewModel PowerPEaInstant { get; }
        
        public ThresholdViewModel PowerPEbInstant { get; }
        
        public ThresholdViewModel PowerPEcInstant { get; }
        
        public ThresholdViewModel T { get; }
        
        public ThresholdViewModel MagneticFieldIntensity { get; }
    }
}
