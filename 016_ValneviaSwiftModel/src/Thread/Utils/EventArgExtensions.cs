using System;
using Valnevia.Utils.Helpers;

namespace Thread.Utils
{
    /// <summary>
    /// Raises an event through a copy of its delegate, so a handler removed on another thread
    /// between the check and the call does no harm.
    /// </summary>
    public static class EventArgExtensions
    {
        public static void Raise<T>(this T e, object sender, ref EventHandler<T> handler) where T : EventArgs
        {
            var copy = System.Threading.Volatile.Read(ref handler);
            copy?.Invoke(sender, e);
        }

        public static void Raise(this EventArgs e, object sender, ref EventHandler handler)
        {
            var copy = System.Threading.Volatile.Read(ref handler);
            copy?.Invoke(sender, e);
        }
    }

    /// <summary>
    /// Compression of command payloads, over the gzip helper of the utilities part.
    /// </summary>
    public static class CompressionUtils
    {
        public static class Gzip
        {
            /// <summary>Compresses the bytes to gzip.</summary>
            public static byte[] Deflate(byte[] data) => GZipHelper.Pack(data);

            /// <summary>Decompresses gzip bytes.</summary>
            public static byte[] Inflate(byte[] data) => GZipHelper.Unpack(data);
        }
    }
}
