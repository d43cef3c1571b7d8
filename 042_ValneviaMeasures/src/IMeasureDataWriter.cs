/*
 * Saves and deletes measures asynchronously; deletion works either from a list of per-channel
 * arguments, returning an int, or from channel masks, returning a long.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Measures.Models;

namespace Valnevia.Measures;

public interface IMeasureDataWriter
{
    Task<int> SaveMeasuresAsync(Measure[] measures, bool saveSync, CancellationToken cancellation = default);

    Task<int> DeleteMeasuresAsync(IReadOnlyList<DeleteMeasureArg> args, CancellationToken cancellation = default);

    Task<long> DeleteMeasuresAsync(DeleteMeasuresByMasksArg args, CancellationToken cancellation = default);
}
