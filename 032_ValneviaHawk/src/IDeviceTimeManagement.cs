/*
 * Contract for reading a device's clock data and changing its time, either to an absolute value or
 * by a shift.
 */
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Конфигурация/учет времени устройства
/// </summary>
public interface IDeviceTimeManagement
{
    Task<ClockInfoReadResult> ReadClockInfoAsync(DeviceId deviceId, CancellationToken cancellation);

    Task<TimeReadResult> ReadTimeAsync(DeviceId deviceId, CancellationToken cancellation);

    Task<SetTimeResult> SetTimeAsync(DeviceId deviceId, DateTimeOffset time, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Takes a relative TimeSpan shift, unlike the absolute time that SetTimeAsync takes.
    /// </summary>
    Task<TimeSyncResult> TimeSyncAsync(DeviceId deviceId, TimeSpan shift, IProgress progress, CancellationToken cancellation);
}
