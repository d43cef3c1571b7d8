/*
 * Contract for passing integer record IDs along: a collection of IDs is written, and IDs are read
 * back as a list for a requested batch size.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Journal.Publisher {
    public interface IRecordsPublisher {
        Task WriteNewRecordsIdsAsync(IReadOnlyCollection<int> ids, CancellationToken cancellation = default);
        Task<List<int>> ReadNewRecordsIdsAsync(int batchSize, CancellationToken cancellation = default);
    }
}
