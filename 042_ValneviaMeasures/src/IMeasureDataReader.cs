/*
 * Reads measures asynchronously: measure types for each object by Guid; measures in simple, raw,
 * database-shaped or full-argument form; and holes over an interval. The sequence methods stream
 * results as async enumerables, and hole lookup returns a single task result. Every method takes
 * an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Measures;

public interface IMeasureDataReader
{
    IAsyncEnumerable<ObjectMeasureTypes> GetObjectsMeasureTypesAsync(IEnumerable<Guid> objectIds, CancellationToken cancellation = default);

    IAsyncEnumerable<Measure> GetMeasuresSimpleAsync(GetMeasuresSimpleArgs args,
        CancellationToken cancellation = default);

    IAsyncEnumerable<DbMeasure> GetDbMeasuresSimpleAsync(GetMeasuresSimpleArgs args,
        CancellationToken cancellation = default);

    IAsyncEnumerable<Measure> GetMeasuresRawAsync(GetMeasuresSimpleArgs args,
        CancellationToken cancellation = default);

    IAsyncEnumerable<Measure> GetMeasuresAsync(GetMeasuresArgs args,
        CancellationToken cancellation = default);

    Task<HolesOnInterval> GetHolesOnIntervalAsync(GetHolesArgs args,
        CancellationToken cancellation = default);
}
