/*
 * Builds the threshold rows for a C07 meter with the three-phase flag (false): per-phase voltages,
 * total and per-phase instantaneous power, per-phase currents and T. The set matches the C04 rows
 * without magnetic field intensity. Each row is registered through the base Add in the order
 * written, which is the order Thresholds exposes.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds
{
    public class C07ThresholdsViewModel : ThresholdsViewModelBase
    {
        internal C07ThresholdsViewModel(ValneviaC07 device, CommandsViewModel commands, MainViewModel mainvm)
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
    }
}
