/*
 * Adds nothing to the shared three-phase rows; it only narrows the constructor to the C04 device
 * type.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// Current measures of the three-phase C04.
    /// </summary>
    public class C04CurrentMeasuresViewModel : C0407CurrentMeasuresViewModel
    {
        internal C04CurrentMeasuresViewModel(ValneviaC04 device, CommandsViewModel commands) : base(device, commands)
        {
        }
    }
}
