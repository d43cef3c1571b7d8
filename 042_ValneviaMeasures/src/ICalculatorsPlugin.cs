/*
 * Lets a plugin add its calculators to a given calculator factory.
 */
namespace Valnevia.Measures;

public interface ICalculatorsPlugin
{
    void RegisterCalculators(IMeteringCalculatorFactory factory);
}
