using System;
using System.Collections.Generic;
using Valnevia.Data.Measures;

namespace MireRio.Manager.Events;

/// <summary>
/// Аргументы события об изменении в значении измерений
/// </summary>
public class MeasuresArgsEx : EventArgs
{
    /// <summary>
    /// The sequence is stored as given; a lazy one is enumerated by each reader.
    /// </summary>
    public MeasuresArgsEx(IEnumerable<ObjectMeasure> measures)
    {
        Measures = measures;
    }

    /// <summary>
    /// Значения
    /// </summary>
    public IEnumerable<ObjectMeasure> Measures { get; }
}
