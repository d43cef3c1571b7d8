/*
 * Contract for reading the journal records that answer a request, with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Journal {
    public interface IJournalReader {
        Task<JournalReadResult> ReadRecordsAsync(
            JournalRequest request,
            CancellationToken cancellation = default);
    }
}
