/*
 * Immutable named range with Min, Max and Step; PropertyDefinition takes the lowest Min and
 * highest Max of its ranges as its bounds.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public class ValueRange : IValueRange
    {
        public ValueRange(string name, double min, double max, double step)
        {
            Name = name;
            Min = min;
            Max = max;
            Step = step;
        }
        public string Name { get; }
        public double Min { get; }
        public double Max { get; }
        public double Step { get; }
    }
}
