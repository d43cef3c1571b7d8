/*
 * Holds an optional minimum and maximum as a data contract; both stay null when built without
 * arguments, as in the single shared Empty instance.
 */
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    [DataContract]
    public class FiltersMinMax
    {
        [DataMember]
        readonly double? _minValue;
        [DataMember]
        readonly double? _maxValue;

        public FiltersMinMax() { }

        public FiltersMinMax(double min, double max)
        {
            _minValue = min;
            _maxValue = max;
        }

        public double? MinValue => _minValue;

        public double? MaxValue => _maxValue;

        public static FiltersMinMax Empty { get; } = new FiltersMinMax();
    }
}
