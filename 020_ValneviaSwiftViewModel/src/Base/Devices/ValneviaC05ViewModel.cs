/*
 * Builds a meter work item from a C05 template together with a new C05 threshold group made from
 * the same template, commands and main view model. Apart from that construction it adds nothing to
 * its base.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of the C05 meters.
    /// </summary>
    public class ValneviaC05ViewModel : MeterWorkItemViewModel
    {
        internal ValneviaC05ViewModel(ValneviaC05 template, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
            : base(template, new C05ThresholdsViewModel(template, commands, mainvm), commands, sharedCommands, mainvm)
        {
        }
    }
}
