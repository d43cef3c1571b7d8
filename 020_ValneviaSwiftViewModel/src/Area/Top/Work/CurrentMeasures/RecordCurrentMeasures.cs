using System.Collections.Generic;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// One row of a meter's current measures: a name and its values, one per phase on a
    /// three-phase meter (a missing phase is null).
    /// </summary>
    public class RecordCurrentMeasures
    {
        internal RecordCurrentMeasures(string name, TypedParameterViewModel<double>[] values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; }

        public IReadOnlyList<TypedParameterViewModel<double>> Values { get; }
    }
}
