/*
 * Adds nothing to the shared three-phase rows; it only narrows the constructor to the C07 device
 * type.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// Current measures of the three-phase C07.
    /// </summary>
    public class C07CurrentMeasuresViewModel : C0407CurrentMeasuresViewModel
    {
        internal C07CurrentMeasuresViewModel(ValneviaC07 device, CommandsViewModel commands) : base(device, commands)
        {
        }
    }
}
