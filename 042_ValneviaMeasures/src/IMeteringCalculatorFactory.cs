/*
 * Calculators are registered by name with a creator delegate and a support predicate over object,
 * channel and request; the factory then yields calculations for a request.
 */
using System.Collections.Generic;

namespace Valnevia.Measures;

public delegate IMeteringCalculator CalculatorCreator(MeteringsRequest3 request);

public delegate bool CalculatorSupportFunc(int objectId, ChannelDescription channel, MeteringsRequest3 request);

public interface IMeteringCalculatorFactory
{
    void Register(string name, CalculatorCreator createFunc, CalculatorSupportFunc supportFunc);

    IEnumerable<Calculation> CreateFor(MeteringsRequest3 requestParams);
}
