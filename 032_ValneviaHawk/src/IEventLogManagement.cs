/*
 * Contract for listing a device's event logs, streaming one log's records either whole or within a
 * time span, and clearing a log. Only clearing returns a single Task result; the others are async
 * streams.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление журналами событий устройства
/// </summary>
public interface IEventLogManagement
{
    IAsyncEnumerable<EventLogInfoReadResult> ReadEventLogsListAsync(DeviceId deviceId, IProgress progress, CancellationToken cancellation);

    IAsyncEnumerable<EventLogReadResult> ReadEventLogAsync(DeviceId deviceId, EventLogId eventLogId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Same stream as ReadEventLogAsync, narrowed by the from and to bounds.
    /// </summary>
    IAsyncEnumerable<EventLogReadResult> ReadEventLogOnIntervalAsync(DeviceId deviceId, EventLogId eventLogId, DateTimeOffset from, DateTimeOffset to, IProgress progress, CancellationToken cancellation);

    Task<EventLogClearResult> ClearEventLogAsync(DeviceId deviceId, EventLogId eventLogId, IProgress progress, CancellationToken cancellation);
}
