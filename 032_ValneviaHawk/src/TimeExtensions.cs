/*
 * Computes half the round-trip time from a send timestamp and a receive timestamp. Also supplies
 * DeviceId.Self overloads of the IDeviceTimeManagement clock calls, which forward every other
 * argument unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Hawk
{
    public static class TimeExtensions
    {
        /// <summary>
        /// Uses SendTimestamp as the start and Timestamp as the receive time.
        /// </summary>
        public static TimeSpan Delta(this SendAndReceiveResult result)
            => Delta(result.SendTimestamp, result.Timestamp);

        public static TimeSpan Delta(this DateTimeOffset sendTimestamp, DateTimeOffset receiveTimestamp)
        {
            // If either timestamp equals MinValue, the result is zero instead of a span measured
            // from year 1.
            if (sendTimestamp == DateTimeOffset.MinValue)
            {
                return TimeSpan.Zero;
            }

            if (receiveTimestamp == DateTimeOffset.MinValue)
            {
                return TimeSpan.Zero;
            }

            // A receive time earlier than the send time also gives zero, so the result is never
            // negative.
            if (receiveTimestamp < sendTimestamp)
            {
                return TimeSpan.Zero;
            }

            // The result is half the round trip. For example, sent at 10:00:00.000 and received at
            // 10:00:00.300 gives 150 ms.
            return (receiveTimestamp - sendTimestamp)/2d;
        }

        public static Task<ClockInfoReadResult> ReadClockInfoAsync(this IDeviceTimeManagement timeManagement,
            CancellationToken cancellation) =>
            timeManagement.ReadClockInfoAsync(DeviceId.Self, cancellation);

        public static Task<TimeReadResult> ReadTimeAsync(this IDeviceTimeManagement timeManagement,
            CancellationToken cancellation) =>
            timeManagement.ReadTimeAsync(DeviceId.Self, cancellation);

        public static Task<SetTimeResult> SetTimeAsync(this IDeviceTimeManagement timeManagement, DateTimeOffset time,
            IProgress progress, CancellationToken cancellation) =>
            timeManagement.SetTimeAsync(DeviceId.Self, time, progress, cancellation);

        public static Task<TimeSyncResult> TimeSyncAsync(this IDeviceTimeManagement timeManagement, TimeSpan shift,
            IProgress progress, CancellationToken cancellation) =>
            timeManagement.TimeSyncAsync(DeviceId.Self, shift, progress, cancellation);
    }
}
