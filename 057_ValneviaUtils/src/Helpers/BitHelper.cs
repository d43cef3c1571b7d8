/*
 * Bit helpers for unsigned integers: testing a bit, setting one or several bits, converting
 * between values and bool arrays, and reading or writing a bit field. Positions count from the
 * least significant bit as 0. The typed overloads check their own ranges, then widen the value to
 * ulong for the shared test or slice, passing the width along where a range check needs it. Byte
 * lists map to bool arrays low bit first: bit 0 of byte 0 is element 0, and bit 0 of byte 1 is
 * element 8.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Utils.Helpers
{
    public static class BitHelper
    {
        private const int BitsInByte = 8;
        private const int BitsInShort = 16;
        private const int BitsInLong = 64;

        #region Геттеры

        /// <summary>
        /// Each IsBitSet overload passes its type's width to the private check, so a byte accepts
        /// positions 0..7 and position 8 throws ArgumentException.
        /// </summary>
        public static bool IsBitSet(byte flags, int bitPosition)
        {
            return IsBitSet(flags, bitPosition, BitsInByte);
        }

        public static bool IsBitSet(ushort flags, int bitPosition)
        {
            return IsBitSet(flags, bitPosition, BitsInShort);
        }

        public static bool IsBitSet(uint flags, int bitPosition)
        {
            return IsBitSet(flags, bitPosition, 32);
        }

        public static bool IsBitSet(ulong flags, int bitPosition)
        {
            return IsBitSet(flags, bitPosition, BitsInLong);
        }

        #endregion

        #region Сеттеры
        /// <summary>
        /// Changes target in place for an offset of 0..7. Setting ORs in the one-bit mask and
        /// clearing ANDs with its complement. For example, target 0b0000_0101 with value false at
        /// offset 2 becomes 0b0000_0001.
        /// </summary>
        public static void SetBit(ref byte target, bool value, int offset)
        {
            if (offset < 0 || offset > 7)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            if (value)
            {
                var mask = (byte)(1 << offset);
                target = (byte)(target | mask);
            }
            else
            {
                var mask = (byte)~(1 << offset);
                target = (byte)(target & mask);
            }
        }
        /// <summary>
        /// Writes values[0] to bit offset, values[1] to offset+1, and so on. The checks allow 1..8
        /// values that must fit inside the byte: 3 values at offset 5 reach bit 7, while 3 values
        /// at offset 6 throw.
        /// </summary>
        public static void SetBits(ref byte target, bool[] values, int offset)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }
            if (values.Length == 0 || values.Length > 8)
            {
                throw new ArgumentOutOfRangeException(nameof(values));
            }
            if ((values.Length + offset) > 8)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            for (byte i = 0; i < values.Length; i++)
            {
                SetBit(ref target, values[i], offset + i);
            }
        }

        /// <summary>
        /// Unlike the ref form, this returns the changed value and leaves the argument untouched.
        /// The position must be 0..7.
        /// </summary>
        public static byte SetBit(byte target, byte bitPosition, bool value)
        {
            if (bitPosition > 7)
            {
                throw new ArgumentException("should be between 1 and 8", nameof(bitPosition));
            }

            if (value)
            {
                var mask = (byte)(1 << bitPosition);
                return (byte)(target | mask);
            }

            var mask2 = (byte)~(1 << bitPosition);
            return (byte)(target & mask2);
        }

        /// <summary>
        /// 32-bit counterpart of the value-returning form, accepting positions 0..31.
        /// </summary>
        public static uint SetBit(uint target, byte bitPosition, bool value)
        {
            if (bitPosition > 31)
            {
                throw new ArgumentException("should be between 1 and 31", nameof(bitPosition));
            }

            if (value)
            {
                var mask = (uint)(1 << bitPosition);
                return target | mask;
            }

            var mask2 = ~(uint)(1 << bitPosition);
            return target & mask2;
        }

        #endregion

        #region Конвертеры

        /// <summary>
        /// Element i of the result is bit i of the value, so the array length equals the type's
        /// width. For example, 6 (0b110) gives [false, true, true, false, false, false, false,
        /// false].
        /// </summary>
        public static bool[] ConvertToBoolArray(byte value)
        {
            return ConvertToBoolArray(value, BitsInByte);
        }

        public static bool[] ConvertToBoolArray(ushort value)
        {
            return ConvertToBoolArray(value, BitsInShort);
        }

        public static bool[] ConvertToBoolArray(uint value)
        {
            return ConvertToBoolArray(value, 32);
        }

        /// <summary>
        /// Produces 8 elements per byte, so bit b of bytes[k] lands at index k*8+b. An empty list
        /// gives an empty array.
        /// </summary>
        public static bool[] ConvertToBoolArray(IReadOnlyList<byte> bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException();
            }

            var result = new bool[bytes.Count * BitsInByte];
            for (var byteIndex = 0; byteIndex < bytes.Count; byteIndex++)
            {
                var value = bytes[byteIndex];
                for (var bitIndex = 0; bitIndex < 8; bitIndex++)
                {
                    var resultIndex = byteIndex * 8 + bitIndex;
                    result[resultIndex] = IsBitSet_Internal(value, bitIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Inverse of the byte-list conversion: it packs 8 flags per byte, low bit first, and
        /// rounds the byte count up. For example, 10 flags give 2 bytes, with flags 8 and 9 in bits
        /// 0 and 1 of the second byte and its six upper bits left at 0. A null list throws
        /// ArgumentException.
        /// </summary>
        public static byte[] ConvertBoolArrayToByteArray(IReadOnlyList<bool> source)
        {
            if (source == null)
            {
                throw new ArgumentException(nameof(source));
            }

            if (source.Count == 0)
            {
                return Array.Empty<byte>();
            }

            // число байтов, если не хватит еще один байт
            var resultByteQuantity = (int)Math.Ceiling(source.Count / (double)8);
            var result = new byte[resultByteQuantity];
            for (var sourceIndex = 0; sourceIndex < source.Count; sourceIndex++)
            {
                // номер байта результата
                var resultByteIndex = sourceIndex / 8;
                // номер бита внутри байта результата
                var bitIndex = sourceIndex % 8;
                // The result bytes start at zero, so only the true flags actually change anything.
                result[resultByteIndex] = SetBit(result[resultByteIndex], (byte)bitIndex, source[sourceIndex]);
            }

            return result;
        }

        #endregion

        #region Работа с Под-байтом

        /// <summary>
        /// вырезает часть байта начиная с bitPosition и длиной length
        /// </summary>
        /// <param name="bits">байт - источник</param>
        /// <param name="bitPosition">с какого бита начинать вырезать</param>
        /// <param name="length">количество бит для вырезания</param>
        public static byte GetSubValue(byte bits, byte bitPosition, byte length)
        {
            // Checks that the field fits within 8 bits before delegating to the ulong version, so
            // the cast of the result back to byte loses nothing.
            if (length < 1 || length > 8)
            {
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");
            }
            if ((bitPosition + length) > 8)
            {
                throw new ArgumentOutOfRangeException($"Sum of bitPosition and length out of range");
            }
            return (byte)GetSubValue((ulong)bits, bitPosition, length);
        }

        /// <summary>
        /// вырезает часть значения начиная с bitPosition и длиной length
        /// </summary>
        /// <param name="bits">значение - источник</param>
        /// <param name="bitPosition">с какого бита начинать вырезать</param>
        /// <param name="length">количество бит для вырезания</param>
        public static ushort GetSubValue(ushort bits, byte bitPosition, byte length)
        {
            if (length < 1 || length > BitsInShort)
            {
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");
            }
            if ((bitPosition + length) > BitsInShort)
            {
                throw new ArgumentOutOfRangeException($"Sum of bitPosition and length out of range");
            }
            return (ushort)GetSubValue((ulong)bits, bitPosition, length);
        }

        /// <summary>
        /// вырезает часть значения начиная с bitPosition и длиной length
        /// </summary>
        /// <param name="bits">значение - источник</param>
        /// <param name="bitPosition">с какого бита начинать вырезать</param>
        /// <param name="length">количество бит для вырезания</param>
        public static ulong GetSubValue(ulong bits, byte bitPosition, byte length)
        {
            if (length < 1 || length > BitsInLong)
            {
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");
            }
            if ((bitPosition + length) > BitsInLong)
            {
                throw new ArgumentOutOfRangeException("Сумма значений bitPosition and length вышла за пределы длины байта");
            }
            // Shifts the field down to bit 0, then shifts left and right by 64-length to clear
            // everything above it. For example, bits 0b1011_0110 at position 2 with length 3
            // become 0b10_1101 after the first shift, leaving 0b101 = 5. With length 64 the second
            // shift is 0, and the value after the first shift is returned as is.
            var bitsWithRemovedBegining = bits >> bitPosition;
            var shiftLength = (byte)(BitsInLong - length);
            return ((bitsWithRemovedBegining << shiftLength) >> shiftLength);
        }

        /// <summary>
        /// Replaces the length-bit field at bitPosition with subValue and keeps every other bit of
        /// targetBits. The checks reject an empty field, a field running past bit 7, and a subValue
        /// wider than the field.
        /// </summary>
        public static byte SetSubValue(byte targetBits, byte bitPosition, byte length, byte subValue)
        {
            if (length == 0)
            {
                throw new ArgumentOutOfRangeException("Значение length должно быть больше 0");
            }
            if ((bitPosition + length) > 8)
            {
                throw new ArgumentOutOfRangeException("Сумма значений bitPosition and length вышла за пределы длины байта");
            }
            // Builds a mask of length low ones, one more per step: length 1 gives 1, length 3
            // gives 0b111, length 8 gives 0xFF.
            byte maxValue = 1;
            for (int i = 2; i <= length; i++)
            {
                maxValue = (byte)(maxValue * 2 + 1);
            }
            if (subValue != (subValue & maxValue))
            {
                throw new ArgumentException("Значение subValue больше его размеров заданных через аргументы bitPosition и length");
            }
            // Clears the field before ORing in the shifted value, so old bits cannot survive. For
            // example, target 0b1111_0000 at position 2, length 3 and subValue 0b010 gives
            // 0b1110_0000 | 0b0000_1000 = 0b1110_1000.
            var bitsWithClearedPart = (byte)(targetBits & (~(maxValue << bitPosition)));
            subValue <<= bitPosition;
            return (byte)(bitsWithClearedPart | subValue);
        }
        #endregion

        /// <summary>
        /// Shared by the byte, ushort and uint converters. The loop runs up to the given width and
        /// tests each bit through the ulong IsBitSet with the 64-bit width, so the positions used
        /// are always in range.
        /// </summary>
        private static bool[] ConvertToBoolArray(ulong value, int sizeValueInBits)
        {
            var result = new bool[sizeValueInBits];
            for (byte i = 0; i < result.Length; i++)
            {
                result[i] = IsBitSet(value, i);
            }

            return result;
        }

        /// <summary>
        /// Rejects positions above width-1, then tests the bit with a 64-bit mask, which is wide
        /// enough for every public overload.
        /// </summary>
        private static bool IsBitSet(ulong flags, int bitPosition, int sizeValueInBits)
        {
            int maxValue = sizeValueInBits - 1;
            if (bitPosition > maxValue)
            {
                throw new ArgumentException($"Value should be between 0 and {maxValue}", nameof(bitPosition));
            }

            var mask = 1UL << bitPosition;
            return (flags & mask) != 0;
        }

        /// <summary>
        /// Byte-only test used by the byte-list conversion, where the index always stays within
        /// 0..7.
        /// </summary>
        private static bool IsBitSet_Internal(byte flags, int index)
        {
            if (index > 7)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            var mask = (byte)(1 << index);
            return (flags & mask) > 0;
        }
    }
}
