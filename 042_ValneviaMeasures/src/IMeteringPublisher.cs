/*
 * Publishes a read-only list of meterings and reports success as a bool.
 */
using System.Collections.Generic;

namespace Valnevia.Measures
{
    public interface IMeteringPublisher
    {
        bool PublishMeterings(IReadOnlyList<Metering> meterings);
    }
}
