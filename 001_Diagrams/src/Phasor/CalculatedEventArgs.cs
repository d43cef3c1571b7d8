using System;

namespace Diagrams.Phasor;

/// <summary>
/// Provides data for the event that is raised when a value is calculated.
/// </summary>
public class CalculatedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CalculatedEventArgs"/> class.
    /// </summary>
    /// <param name="changed">The changed <see cref="IMeasure"/> instance.</param>
    public CalculatedEventArgs(IMeasure changed)
    {
        // The measure is stored as passed, with no null check.
        this.ChangedMeasure = changed;
    }

    /// <summary>
    /// Gets the changed <see cref="IMeasure"/> instance associated with the event.
    /// </summary>
    public IMeasure ChangedMeasure { get; }
}
