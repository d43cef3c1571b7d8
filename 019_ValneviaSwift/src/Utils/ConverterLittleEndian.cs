/*
 * Reads integers from a span in little-endian order, where the byte at the lowest offset is the
 * least significant. Each method checks that the whole value fits before reading, throws
 * IndexOutOfRangeException otherwise, and moves the ref offset past the consumed bytes only on
 * success. The unsigned readers call the signed ones and reinterpret the bits with an unchecked
 * cast.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.Swift.Utils
{
    public static class ConverterLittleEndian
    {
        /// <summary>
        /// Прочитать из buffer начиная со смещения offset
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte ToByte(ReadOnlySpan<byte> buffer, ref int offset)
        {
            if (offset + 1 > buffer.Length)
                throw new IndexOutOfRangeException("offset");

            byte result = buffer[offset];
            offset++;
            return result;
        }

        /// <summary>
        /// Прочитать из buffer начиная со смещения offset
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static short ToInt16(ReadOnlySpan<byte> buffer, ref int offset)
        {
            var newOffset = offset + 2;
            if (newOffset > buffer.Length)
                throw new IndexOutOfRangeException("offset");

            // Bytes 34 12 give 0x1234; the int result is truncated to short, so FE FF gives -2.
            var result = buffer[offset] | (buffer[offset + 1] << 8);
            offset = newOffset;
            return (short)result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ushort ToUInt16(ReadOnlySpan<byte> buffer, ref int offset)
        {
            // unchecked keeps the cast a pure bit reinterpretation even in a checked build, so -2
            // becomes 65534.
            return unchecked((ushort)ToInt16(buffer, ref offset));
        }

        /// <summary>
        /// Прочитать из buffer начиная со смещения offset
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int ToInt32(ReadOnlySpan<byte> buffer, ref int offset)
        {
            var newOffset = offset + 4;
            if (newOffset > buffer.Length)
                throw new IndexOutOfRangeException("offset");

            // Bytes 78 56 34 12 give 0x12345678; a last byte of 0x80 or more makes the result
            // negative.
            var result = buffer[offset] | (buffer[offset + 1] << 8) |
                            (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24);
            offset = newOffset;
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToUInt32(ReadOnlySpan<byte> buffer, ref int offset)
        {
            return unchecked((uint)ToInt32(buffer, ref offset));
        }

        /// <summary>
        /// Прочитать из buffer начиная со смещения offset
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long ToInt64(ReadOnlySpan<byte> buffer, ref int offset)
        {
            var newOffset = offset + 8;
            if (newOffset > buffer.Length)
                throw new IndexOutOfRangeException("offset");

            // Bytes after the first are widened to ulong before shifting because int shifts of 32
            // or more wrap their count; the first byte needs no shift.
            ulong result = buffer[offset] | ((ulong)buffer[offset + 1] << 8) |
                  ((ulong)buffer[offset + 2] << 16) | ((ulong)buffer[offset + 3] << 24) |
                  ((ulong)buffer[offset + 4] << 32) | ((ulong)buffer[offset + 5] << 40) |
                  ((ulong)buffer[offset + 6] << 48) | ((ulong)buffer[offset + 7] << 56);
            offset = newOffset;
            return (long)result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ulong ToUInt64(ReadOnlySpan<byte> buffer, ref int offset)
        {
            return unchecked((ulong)ToInt64(buffer, ref offset));
        }
    }
}
