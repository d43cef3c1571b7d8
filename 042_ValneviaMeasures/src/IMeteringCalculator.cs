/*
 * Declares required input requests, computes meterings from a request and its input, and supports
 * cancellation.
 */
using System.Collections.Generic;

namespace Valnevia.Measures;

public interface IMeteringCalculator
{
    IEnumerable<MeteringsRequest3> RequiredData();

    IEnumerable<Metering2> Calculate(MeteringsRequest3 request, IEnumerable<Metering2> metering);

    void Cancel();
}
