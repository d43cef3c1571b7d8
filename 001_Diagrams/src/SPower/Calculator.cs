using System;
using System.Collections.Generic;

namespace Diagrams.SPower;

/// <summary>
/// Calculates apparent power (S) and its phase angle from provided active (P) and reactive (Q) power measure objects.
/// </summary>
public class Calculator : IDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Calculator"/> class, extracting P and Q from the given enumerable collection of IMeasure.<br/>
    /// </summary>
    /// <param name="measures">The enumerable collection of IMeasure.</param>
    public Calculator(IEnumerable<IMeasure> measures)
    {
        // When several measures share a type, the last one in the sequence wins.
        _pPower = null;
        _qPower = null;
		foreach (IMeasure i in measures) 
		{
		switch(i.Type)							
		{
	    case MeasureType.P:
		  _pPower = i;
	    break;
	    case MeasureType.Q:
		  _qPower = i;
	    break;
		}
		}
        // Subscribe to changes of P and Q
        Subscribe();
        // The initial calculation runs after subscribing so SAngle is valid before any change
        // arrives; subscribers added later miss this first event.
        Calculate();
    }

    readonly IMeasure _pPower;
    readonly IMeasure _qPower;

    // Indicates whether both P and Q are available
    public bool Ready => _pPower != null && _qPower != null; 

    /// <summary>
    /// Gets the calculated phase angle in degrees. Returns 0 if input values are not available.
    /// </summary>
    public double SAngle { get; private set; }= 0;

    /// <summary>
    /// Gets the calculated apparent power S (VA). Returns 0 if input values are not available. 
    /// </summary>
    public double  S
    {
        get
        {
            if ( !Ready)
                return 0;
            // Computed on every read from the current values, so it is never stale, unlike SAngle.
            return Math.Sqrt(_qPower.Value * _qPower.Value + _pPower.Value * _pPower.Value);
        }
    }

    // Recalculates S and its angle whenever P or Q change
    void Calculate()
    {
        //prevents initializer from throwing exception
        if ( !Ready )
        {
            SAngle =0;
            // The event is still raised when not ready, so listeners see SAngle reset to 0.
            Calculated?.Invoke(this, EventArgs.Empty);
            return;

        }
        // Power angle from P and Q; the angle is negative when Q > 0
        double vectorq, angle;
        try
        {
            // Floating-point division never throws DivideByZeroException; P=Q=0 gives 0/0 = NaN,
            // which is handled below.
            var value = Math.Sqrt(_qPower.Value * _qPower.Value + _pPower.Value * _pPower.Value);
            vectorq = _pPower.Value / value;

            // Check for Not a Numbers
            if (double.IsNaN(vectorq))
            {
                // When there is no power, cos is treated as 1, giving an angle of 0.
                vectorq = 1;
            }
            else
            {
                // Clamping guards Acos against rounding just past ±1, which would otherwise yield
                // NaN.
                if (vectorq > 1)
                {
                    vectorq = 1;
                }
                if (vectorq < -1)
                {
                    vectorq = -1;
                }
            }
        }
        catch (DivideByZeroException)
        {
            vectorq = 1;
        }

        // Example: P=3, Q=4 gives cos 0.6 and 53.13°, which becomes -53.13° because Q is positive.
        angle = Math.Acos(vectorq) * 180.0 / Math.PI;

        if (_qPower.Value > 0)
        {
            angle *= -1.0;
        }

        SAngle = angle;
        // Notify subscribers
        Calculated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Occurs when S and its phase are recalculated.
    /// </summary>
    public event EventHandler? Calculated;

    /// <summary>
    /// Handles property changes in P or Q to recalculate S.
    /// </summary>
    /// <param name="sender">The sender object.</param>
    /// <param name="e">The property changed event arguments.</param>
    void OnMeasureValueChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Recalculate on every change of "Value"
        if (e.PropertyName != nameof(IMeasure.Value)) 
            return;
        Calculate();
    }

    /// <summary>
    /// Subscribes to the P and Q Power measure objects' PropertyChanged events.
    /// </summary>
    void Subscribe()
    {
        // Nothing is subscribed unless both measures exist, so P alone never triggers
        // recalculation.
        if (!Ready)
            return;
        Subscribe(_pPower);
        Subscribe(_qPower); 
    }
    void Subscribe(IMeasure measure)
    {
        if (measure is System.ComponentModel.INotifyPropertyChanged cpc)
            cpc.PropertyChanged += OnMeasureValueChanged;
    }

    /// <summary>
    /// Unsubscribes from the P and Q Power measure objects' PropertyChanged events.
    /// </summary>
    void Unsubscribe()
    {
        // Ready depends only on readonly fields, so this mirrors exactly what Subscribe attached.
        if (!Ready)
            return;
        Unsubscribe(_pPower);
        Unsubscribe(_qPower);
    }
    void Unsubscribe(IMeasure measure)
    {
        if (measure is System.ComponentModel. INotifyPropertyChanged cpc)
            cpc.PropertyChanged -= OnMeasureValueChanged;
    }

    // ---------------------------------

    /// <summary>
    /// Disposes the <see cref="Calculator"/> instance, unsubscribing from events.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribing releases the handlers the measures hold, so the measures no longer keep
        // this instance alive.
        Unsubscribe();
    }
}
