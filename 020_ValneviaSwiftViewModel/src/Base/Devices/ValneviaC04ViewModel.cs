/*
 * Builds a meter work item from a C04 template together with a new C04 threshold group made from
 * the same template, commands and main view model. Apart from that construction it adds nothing to
 * its base.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of the C04 meters.
    /// </summary>
    public class ValneviaC04ViewModel : MeterWorkItemViewModel
    {
        internal ValneviaC04ViewModel(ValneviaC04 template, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
            : base(template, new C04ThresholdsViewModel(template, commands, mainvm), commands, sharedCommands, mainvm)
        {
        }
    }
}
