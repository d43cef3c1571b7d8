/*
 * Contract for device oscillograms: listing records in a time range as an async stream, reading
 * one record, deleting one, and starting a recording of a given OscillogramType.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление осциллограммами устройства
/// </summary>
public interface IOscillogramManagement
{
    IAsyncEnumerable<OscillogramInfoReadResult> ReadOscillogramListAsync(DeviceId deviceId, DateTimeOffset from, DateTimeOffset to, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// The oscillogram data goes into outStream, which the caller supplies.
    /// </summary>
    Task<OscillogramReadResult> ReadOscillogramAsync(DeviceId deviceId, OscillogramId oscillogramId, Stream outStream, IProgress progress, CancellationToken cancellation);

    Task<OscillogramDeleteResult> DeleteOscillogramAsync(DeviceId deviceId, OscillogramId oscillogramId, IProgress progress, CancellationToken cancellation);

    Task<OscillogramRunResult> RunOscillogramAsync(DeviceId deviceId, OscillogramType oscillogramType, IProgress progress, CancellationToken cancellation);
}
