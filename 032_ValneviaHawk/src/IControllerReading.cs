using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Чтение сырых данных из устройства
/// </summary>
public interface IControllerReading
{
    /// <summary>
    /// Чтение очередей текущих QR
    /// </summary>
    ValueTask<ReadQueuesListResult> ReadQueuesListAsync(IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Чтение очереди текущих QR
    /// </summary>
    IAsyncEnumerable<ReadQRResult> ReadQueueAsync(QueueId queueId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Чтение групп
    /// </summary>
    ValueTask<ReadGroupsListResult> ReadGroupsListAsync(IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Чтение группы текущих QR
    /// </summary>
    IAsyncEnumerable<ReadQRResult> ReadGroupAsync(GroupId groupId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Cлушать изменения в текущих QR
    /// </summary>
    IAsyncEnumerable<ReadQRResult> ListeningAsync(IProgress progress, CancellationToken cancellation);
}
