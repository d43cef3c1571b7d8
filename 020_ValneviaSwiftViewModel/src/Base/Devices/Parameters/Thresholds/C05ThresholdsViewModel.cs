/*
 * Builds the threshold rows for a C05 meter, passing true so the base marks each row as belonging
 * to a one-phase meter. The rows are U, instantaneous power, I, Idiff and T, registered in that
 * order through the base Add.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds
{
    public class C05ThresholdsViewModel : ThresholdsViewModelBase
    {
        internal C05ThresholdsViewModel(ValneviaC05 device, CommandsViewModel commands, MainViewModel mainvm)
            : base(device, commands, mainvm, true)
        {
            U = Add(device.EventThresholds.U);
            PowerPEInstant = Add(device.EventThresholds.PowerPEInstant);
            I = Add(device.EventThresholds.I);
            Idiff = Add(device.EventThresholds.Idiff);
            T = Add(device.EventThresholds.T);
        }

        public ThresholdViewModel U { get; }

        public ThresholdViewModel I { get; }
        
        public ThresholdViewModel Idiff { get; }

        public ThresholdViewModel PowerPEInstant { get; }

        
        public ThresholdViewModel T { get; }
    }
}
