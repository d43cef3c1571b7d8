/*
 * Builds GUIDs that keep random bytes 0–7 and put a shared counter in bytes 8–15. The counter
 * starts at the current UTC ticks and is advanced with Interlocked.Increment, so concurrent
 * callers each get a distinct value.
 */
using System;
using System.Linq;
using System.Threading;

namespace Valnevia.Data
{
    public static class SequentialGuidGenerator
    {
        static long _counter = DateTime.UtcNow.Ticks;

        public static Guid Next()
        {
            byte[] random = Guid.NewGuid().ToByteArray();
            byte[] counter = BitConverter.GetBytes(Interlocked.Increment(ref _counter));

            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(counter);
            }

            // After the reversal, index 0 is the least significant byte on any platform. Bytes
            // 10–15 take the top six counter bytes, most significant first, and bytes 8–9 take the
            // lowest two.
            random[8] = counter[1];
            random[9] = counter[0];
            random[10] = counter[7];
            random[11] = counter[6];
            random[12] = counter[5];
            random[13] = counter[4];
            random[14] = counter[3];
            random[15] = counter[2];

            return new Guid(random);
        }
    }
}
