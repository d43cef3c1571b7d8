/*
 * Builds a meter work item from a C07 template together with a new C07 threshold group made from
 * the same template, commands and main view model. Apart from that construction it adds nothing to
 * its base.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Base.Devices
{
    /// <summary>
    /// Configuration of the C07 meters.
    /// </summary>
    public class ValneviaC07ViewModel : MeterWorkItemViewModel
    {
        internal ValneviaC07ViewModel(ValneviaC07 template, CommandsViewModel commands, SharedCommands sharedCommands, MainViewModel mainvm)
            : base(template, new C07ThresholdsViewModel(template, commands, mainvm), commands, sharedCommands, mainvm)
        {
        }
    }
}
