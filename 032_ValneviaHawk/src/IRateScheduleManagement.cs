/*
 * Contract for two kinds of device data, tariff schedules and display lists. Each kind has a
 * streamed list of infos, a single read by id and a write of a whole object. Schedules can also be
 * activated by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление тарифными расписаниями и списками индикаций устройства
/// </summary>
public interface IRateScheduleManagement
{
    IAsyncEnumerable<RateScheduleInfoReadResult> ReadSchedulesListAsync(DeviceId deviceId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Activation has its own result type, separate from the read and write results.
    /// </summary>
    Task<RateScheduleActivationResult> ActivateScheduleAsync(DeviceId deviceId, RateScheduleId scheduleId, IProgress progress, CancellationToken cancellation);

    Task<RateScheduleReadResult> ReadScheduleAsync(DeviceId deviceId, RateScheduleId scheduleId, IProgress progress, CancellationToken cancellation);

    Task<RateScheduleWriteResult> WriteScheduleAsync(DeviceId deviceId, RateSchedule rateSchedule, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Streams display list infos the same way ReadSchedulesListAsync streams schedule infos.
    /// </summary>
    IAsyncEnumerable<DisplayListInfoReadResult> ReadDisplayListsAsync(DeviceId deviceId, IProgress progress, CancellationToken cancellation);

    Task<DisplayListReadResult> ReadDisplayListAsync(DeviceId deviceId, DisplayListId displayListId, IProgress progress, CancellationToken cancellation);

    Task<DisplayListWriteResult> WriteDisplayListAsync(DeviceId deviceId, DisplayList displayList, IProgress progress, CancellationToken cancellation);
}
