/*
 * Contract for writing a batch of records to the journal asynchronously, with optional
 * cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Journal {
    public interface IJournalWriter {
        Task WriteRecordsAsync(
            IEnumerable<PutRecord> records,
            CancellationToken cancellation = default);
    }
}
