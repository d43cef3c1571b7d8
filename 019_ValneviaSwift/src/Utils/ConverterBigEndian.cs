/*
 * Writes unsigned integers into a byte array and reads signed and unsigned integers from a span,
 * all in big-endian order, where the most significant byte comes first. Each writer checks that
 * the whole value fits before it touches the buffer. It then returns the offset just past what it
 * wrote, so calls can be chained to lay out consecutive fields. Each reader that takes a ref
 * offset checks bounds the same way and throws IndexOutOfRangeException when the value would run
 * past the end. It advances the offset only after a successful read, so repeated calls walk
 * through a buffer field by field. The unsigned readers call the signed ones and cast the result.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.Swift.Utils
{
    /// <summary>
    /// Положить value начиная с offset в buffer+offset
    /// </summary>
    public static class ConverterBigEndian
    {
        /// <summary>
        /// Splits the value into eight bytes from the top down: 0x0102030405060708 written at
        /// offset 4 stores 01 through 08 in buffer[4..11] and returns 12.
        /// </summary>
        public static int ToArray(byte[] buffer, int offset, ulong value)
        {
            var newOffset = offset + 8;
            // The check runs before any write, so a buffer that is too small throws
            // InsufficientMemoryException and is left unchanged.
            if (offset + 8 > buffer.Length)
                throw new InsufficientMemoryException("small buffer");

            buffer[offset] = (byte)((value >> 56) & 0xFF);
            buffer[offset + 1] = (byte)((value >> 48) & 0xFF);
            buffer[offset + 2] = (byte)((value >> 40) & 0xFF);
            buffer[offset + 3] = (byte)((value >> 32) & 0xFF);
            buffer[offset + 4] = (byte)((value >> 24) & 0xFF);
            buffer[offset + 5] = (byte)((value >> 16) & 0xFF);
            buffer[offset + 6] = (byte)((value >> 8) & 0xFF);
            buffer[offset + 7] = (byte)(value & 0xFF);
            return newOffset;
        }

        /// <summary>
        /// Four-byte form: 0x12345678 written at offset 0 stores 12 34 56 78 and returns 4.
        /// </summary>
        public static int ToArray(byte[] buffer, int offset, uint value)
        {
            var newOffset = offset + 4;
            if (offset + 4 > buffer.Length)
                throw new InsufficientMemoryException("small buffer");

            buffer[offset] = (byte)((value >> 24) & 0xFF);
            buffer[offset + 1] = (byte)((value >> 16) & 0xFF);
            buffer[offset + 2] = (byte)((value >> 8) & 0xFF);
            buffer[offset + 3] = (byte)(value & 0xFF);
            return newOffset;
        }

        public static int ToArray(byte[] buffer, int offset, ushort value)
        {
            var newOffset = offset + 2;
            if (offset + 2 > buffer.Length)
                throw new InsufficientMemoryException("small buffer");

            buffer[offset] = (byte)((value >> 8) & 0xFF);
            buffer[offset + 1] = (byte)(value & 0xFF);
            return newOffset;
        }

        /// <summary>
        /// A single byte needs no ordering, but the method keeps the same
        /// check-then-return-next-offset contract so it can sit in the same chain of calls.
        /// </summary>
        public static int ToArray(byte[] buffer, int offset, byte value)
        {
            var newOffset = offset + 1;
            if (offset + 1 > buffer.Length)
                throw new InsufficientMemoryException("small buffer");

            buffer[offset] = value;
            return newOffset;
        }

        /// <summary>
        /// Прочитать из buffer начиная со смещения offset
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static byte ToByte(ReadOnlySpan<byte> buffer, ref int offset)
        {
            if (offset + 1 > buffer.Length)
                throw new IndexOutOfRangeException("offset");

            byte result = buffer[offset];
            offset = offset + 1;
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

            // The two bytes are combined as an int and then truncated to short, so a leading byte
            // of 0x80 or more gives a negative value: FF FE gives -2.
            var result = (buffer[offset] << 8) | buffer[offset + 1];
            offset = newOffset;
            return (short)result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static short ToInt16(ReadOnlySpan<byte> buffer)
        {
            // Reads from the start of the span and discards the advanced local offset.
            var offset = 0;
            return ToInt16(buffer, ref offset);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ushort ToUInt16(ReadOnlySpan<byte> buffer, ref int offset)
        {
            return (ushort)ToInt16(buffer, ref offset);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ushort ToUInt16(ReadOnlySpan<byte> buffer)
        {
            return (ushort)ToInt16(buffer);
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

            // The first byte is shifted by 24 into the sign bit, so bytes 80 00 00 00 read as
            // int.MinValue.
            var result = (buffer[offset] << 24) | (buffer[offset + 1] << 16) |
                     (buffer[offset + 2] << 8) | buffer[offset + 3];
            offset = newOffset;
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int ToInt32(ReadOnlySpan<byte> buffer)
        {
            var offset = 0;
            return ToInt32(buffer, ref offset);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToUInt32(ReadOnlySpan<byte> buffer, ref int offset)
        {
            return (uint)ToInt32(buffer, ref offset);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToUInt32(ReadOnlySpan<byte> buffer)
        {
            return (uint)ToInt32(buffer);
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

            // Each byte is widened to ulong before shifting because an int shift count is taken
            // modulo 32, which would fold shifts of 32 or more back onto the low bits.
            ulong result = ((ulong)buffer[offset] << 56) | ((ulong)buffer[offset + 1] << 48) |
                           ((ulong)buffer[offset + 2] << 40) | ((ulong)buffer[offset + 3] << 32) |
                           ((ulong)buffer[offset + 4] << 24) | ((ulong)buffer[offset + 5] << 16) |
                           ((ulong)buffer[offset + 6] << 8) | (ulong)buffer[offset + 7];
            offset = newOffset;
            return (long)result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ulong ToUInt64(ReadOnlySpan<byte> buffer, ref int offset)
        {
            return (ulong)ToInt64(buffer, ref offset);
        }
    }
}
