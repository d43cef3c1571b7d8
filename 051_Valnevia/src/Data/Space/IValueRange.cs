/*
 * A named numeric range with a minimum, maximum and step.
 */
namespace Valnevia.Data.Space;

public interface IValueRange
{
    string Name { get; }
    double Min { get; }
    double Max { get; }
    double Step { get; }
}
