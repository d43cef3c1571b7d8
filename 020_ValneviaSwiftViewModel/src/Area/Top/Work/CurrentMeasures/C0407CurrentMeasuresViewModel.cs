/*
 * Builds the rows shown for a three-phase meter. Four rows hold one value per phase, built by
 * Phases, and four hold a single total or device value. IsVectorDiagramVisible is only a bindable
 * flag for the view and does not change the rows.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// Current measures of a three-phase meter: the phase values side by side, with the vector
    /// diagram of the phase voltages and currents.
    /// </summary>
    public class C0407CurrentMeasuresViewModel : BaseCurrentMeasuresDataViewModel
    {
        private bool _isVectorDiagramVisible;

        internal C0407CurrentMeasuresViewModel(ThreePhaseMeterDevice device, CommandsViewModel commands)
            : base(device, commands)
        {
            // This is an explicit cast, so measures of any other type throw InvalidCastException
            // here.
            var m = (ThreePhaseMeasures)device.Measures;
            // Each label joins the quantity and its localized unit with a comma, for example "U, "
            // followed by the voltage unit.
            AddRecordCurrentMeasures($"U, {Resources.VoltageUnits}", Phases(m.Ua, m.Ub, m.Uc));
            AddRecordCurrentMeasures($"I, {Resources.CurrentUnits}", Phases(m.Ia, m.Ib, m.Ic));
            // The instant and the averaged per-phase powers are separate rows, and their totals
            // follow as single-value rows.
            AddRecordCurrentMeasures($"{Resources.PowerPECurrentFullName}, {Resources.ActivePowerUnits}", Phases(m.PowerPEaInstant, m.PowerPEbInstant, m.PowerPEcInstant));
            AddRecordCurrentMeasures($"{Resources.PowerPEAverFullName}, {Resources.ActivePowerUnits}", Phases(m.PowerPEa, m.PowerPEb, m.PowerPEc));
            AddRecordCurrentMeasures(new MeasureValueViewModel(m.PowerPEInstant));
            AddRecordCurrentMeasures(new MeasureValueViewModel(m.PowerPE));
            AddRecordCurrentMeasures(new MeasureValueViewModel(m.T));
            AddRecordCurrentMeasures(new MeasureValueViewModel(m.MagneticField));
        }

        public bool IsVectorDiagramVisible
        {
            get => _isVectorDiagramVisible;
            set => Set(ref _isVectorDiagramVisible, value);
        }

        /// <summary>
        /// Keeps the given order, so the array runs A, B, C. A null measure becomes a null slot
        /// instead of being skipped, which keeps the later phases in their own columns.
        /// </summary>
        private static TypedParameterViewModel<double>[] Phases(params Model.Objects.Devices.Measures.MonitorMeasures.Measure[] measures)
        {
            var values = new TypedParameterViewModel<double>[measures.Length];
            // With (Ua, null, Uc) the result is [value, null, value], still of length 3.
            for (int i = 0; i < measures.Length; i++)
                values[i] = measures[i] == null ? null : new MeasureValueViewModel(measures[i]);
            return values;
        }
    }
}
