/*
 * Holds a number tagged with a measure type fixed at construction, and notifies listeners whenever
 * that number actually changes.
 */
using System.ComponentModel;

namespace Diagrams;

public class Measure : IMeasure, INotifyPropertyChanged
{
    public const string ValuePropertyName = "Value";
    private double _value;

    public MeasureType Type { get; }

    public double Value
    {
        get { return _value; }
        set
        {
            // Equal values raise no event. Because the comparison is exact, assigning NaN over NaN
            // still raises an event, since NaN never equals itself.
            if (_value == value)
            {
                return;
            }

            _value = value;

            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(ValuePropertyName));
        }
    }

    public Measure(MeasureType type)
    {
        Type = type;
    }

    public event PropertyChangedEventHandler? PropertyChanged;
}
