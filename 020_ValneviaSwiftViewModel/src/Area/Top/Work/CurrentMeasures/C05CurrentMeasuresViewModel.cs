/*
 * Lists the single-phase meter's measures as one row each, with each measure wrapped as a
 * MeasureValueViewModel.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// Current measures of the single-phase C05: one value per row.
    /// </summary>
    public class C05CurrentMeasuresViewModel : BaseCurrentMeasuresDataViewModel
    {
        internal C05CurrentMeasuresViewModel(ValneviaC05 device, CommandsViewModel commands)
            : base(device, commands)
        {
            var measures = device.Measures;
            // The order of this array is the order of the rows on screen. Every row holds a single
            // value, unlike the per-phase rows of the three-phase meters.
            foreach (var measure in new[]
                     {
                         measures.Ua, measures.UAfterRelay, measures.Ia, measures.In, measures.Idiff,
                         measures.PowerPEInstant, measures.PowerPE, measures.T, measures.MagneticField,
                     })
            {
                AddRecordCurrentMeasures(new MeasureValueViewModel(measure));
            }
        }
    }
}
