/*
 * Tests, sets and extracts single bits and bit fields in integers, and converts between masks,
 * bit-index lists and bool arrays. Bit 0 is always the least significant bit, and the conversions
 * keep that order, so bool index i and bit index i refer to the same bit. The public IsBitSet
 * overloads widen their argument to ulong and pass its width to one private check, which throws
 * when the position lies past that width. The narrow GetSubValue overloads validate against their
 * own width and then call the ulong version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Utils.Helpers
{
    public static class BitHelper
    {
        private const int BitsInByte = 8;
        private const int BitsInShort = 16;
        private const int BitsInInt = 32;
        private const int BitsInLong = 64;

        public static bool IsBitSet(byte flags, int bitPosition)
        {
            // Passing BitsInByte makes a position of 8 or more throw, even though the widened
            // ulong has 64 bits.
            return IsBitSet((ulong)flags, bitPosition, BitsInByte);
        }
        public static bool IsBitSet(ushort flags, int bitPosition)
        {
            return IsBitSet((ulong)flags, bitPosition, BitsInShort);
        }
        public static bool IsBitSet(uint flags, int bitPosition)
        {
            return IsBitSet((ulong)flags, bitPosition, BitsInInt);
        }
        public static bool IsBitSet(ulong flags, int bitPosition)
        {
            return IsBitSet(flags, bitPosition, BitsInLong);
        }

        /// <summary>
        /// Имеется ли хоть один выставленный бит на интервале индексов [beginIndex;endIndex]
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static bool IsAnyBitSetInRange(uint flags, byte beginIndex, byte endIndex)
        {
            // endIndex above 31 throws ArgumentOutOfRangeException and beginIndex above endIndex
            // throws ArgumentException. Both bounds are inclusive, so flags 0b100 with range 2..2
            // returns true.
            if (endIndex > 31)
                throw new ArgumentOutOfRangeException(nameof(endIndex));

            if (beginIndex > endIndex)
                throw new ArgumentException();

            bool result = false;

            // Every bit in the range is tested, and the result is true if any of them is set.
            for (int i = beginIndex; i <= endIndex; i++)
            {
                if (BitHelper.IsBitSet(flags, i))
                    result = true;
            }

            return result;
        }


        /// <summary>
        /// Устанавливает бит по смещению offset (0..7),
        /// Возвращает target с установленным битом
        /// </summary>
        /// <param name="offset">0..7 если не вхожит в этот диапазон бросает исключение ArgumentOutOfRangeException</param>
        public static void SetBit(ref byte target, bool value, int offset)
        {
            // Offsets outside 0..7 throw. Setting a bit ORs in 1 << offset and clearing one ANDs
            // with its complement, so clearing bit 1 of 0b0111 gives 0b0101.
            if (offset < 0 || offset > 7)
                throw new ArgumentOutOfRangeException(nameof(offset));

            if (value) //value = 1
            {
                byte v = (byte)(1 << offset);           //Получаем 2^bitPosition
                target = (byte)(target | v);            //target OR 2^bitPosition
            }
            else                    //мы установили в parameter нулевое значение
            {
                byte v = (byte)(~(1 << offset));
                target = (byte)(target & v);
            }
        }

        public static void SetBits(ref byte target, bool[] values,  int offset)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            if (offset <0 )
                throw new ArgumentOutOfRangeException(nameof(offset));

            // One to eight values are allowed, and together with offset they must fit inside the
            // byte.
            if (values.Length == 0 || values.Length > 8)
                throw new ArgumentOutOfRangeException(nameof(values));

            if (values.Length + offset > BitsInByte)
                throw new ArgumentOutOfRangeException(nameof(offset));

            // values[i] goes to bit offset + i: values {true, false} with offset 3 set bit 3 and
            // clear bit 4, leaving the other bits untouched.
            for (byte i = 0; i < values.Length; i++)
                SetBit(ref target, values[i], offset + i);
        }

        /// <summary>
        /// /// Устанавливает бит по  смещениюьоffset на значение value
        /// </summary>
        /// <param name="bitPosition">0..7 если не вхожит в этот диапазон бросает исключение ArgumentException</param>
        public static byte SetBit(byte target, byte bitPosition, bool value)
        {
            // Returns the updated byte instead of changing a ref argument; positions above 7 throw
            // ArgumentException.
            if (bitPosition > 7)
                throw new ArgumentException("should be between 1 and 8", nameof(bitPosition));

            if (value) //value = 1
            {
                byte v = (byte)(1 << bitPosition);      //Получаем 2^bitPosition
                return (byte)(target | v);              //target OR 2^bitPosition
            }
            else                    //если мы установили в parameter нулевое значение
            {
                byte v = (byte)(~(1 << bitPosition));
                return (byte)(target & v);
            }
        }

        public static uint SetBit(uint target, byte bitPosition, bool value)
        {
            if (bitPosition > 31)
                throw new ArgumentException("should be between 1 and 31", nameof(bitPosition));

            if (value) //value = 1
            {
                // 1 << 31 is int.MinValue, and the cast to uint keeps the bit pattern 0x80000000,
                // so position 31 still sets the top bit.
                uint v = (uint)(1 << bitPosition);      //Получаем 2^bitPosition
                return (uint)(target | v);              //target OR 2^bitPosition
            }
            else                    //если мы установили в parameter нулевое значение
            {
                uint v = (uint)(~(1 << bitPosition));
                return (uint)(target & v);
            }
        }

        /// <summary>
        /// Works like the value-returning uint overload but updates target in place;
        /// CollapseBitIndexesToBitMask relies on this form.
        /// </summary>
        public static void SetBit(ref uint target, byte bitPosition, bool value)
        {
            if (bitPosition > 31)
                throw new ArgumentOutOfRangeException();

            if (value) //value = 1
            {
                uint v = (uint)(1 << bitPosition);      //Получаем 2^bitPosition
                target = (uint)(target | v);              //target OR 2^bitPosition
            }
            else                    //если мы установили в parameter нулевое значение
            {
                uint v = (uint)(~(1 << bitPosition));
                target = (uint)(target & v);
            }
        }

        /// <summary>
        /// For int, setting position 31 sets the sign bit, so the result becomes negative.
        /// </summary>
        public static int SetBit(int target, byte bitPosition, bool value)
        {
            if (bitPosition > 31)
                throw new ArgumentException("Should be between 1 and 31", nameof(bitPosition));

            if (value) //value = 1
            {
                int v = (1 << bitPosition);      //Получаем 2^bitPosition
                return target | v;              //target OR 2^bitPosition
            }
            else                    //если мы установили в parameter нулевое значение
            {
                int v = ~(1 << bitPosition);
                return target & v;
            }
        }

        
        /// <summary>
        /// метод перебирает все установленные в переданом 32-битном числе бита, и сам формирует набор, где есть только один установленный бит
        /// </summary>
        public static IEnumerable<uint> ExpandBitMask(uint value)
        {
            // Runs lazily, so nothing is tested until the result is enumerated. It yields one
            // single-bit mask per set bit, from low to high: 0b1010 yields 2 then 8, and 0 yields
            // nothing.
            uint _value = value;
            for (byte i = 0; i < BitsInInt; i++)
            {
                if (BitHelper.IsBitSet(_value, i))
                    yield return BitHelper.SetBit(0u, i, true);
            }
        }

        /// <summary>
        /// Разложить битовую маску на индексы битов, которые установлены в 1.
        /// </summary>
        public static IEnumerable<int> ExpandBitMaskToBitIndexes(uint value)
        {
            // Yields indexes in ascending order: 0b1010 yields 1 then 3.
            for (int i = 0; i < BitsInInt; i++)
            {
                if (IsBitSet(value, i))
                    yield return i;
            }
        }

        /// <summary>
        /// Объединить индексы битов, в битовую маску
        /// </summary>
        public static uint CollapseBitIndexesToBitMask(IEnumerable<int> bitIndexes)
        {
            // Except removes every value in 0..31 and leaves only out-of-range indexes such as -1
            // or 32. Except also drops duplicates, so each bad value appears once in the message.
            var validIndexDataset = Enumerable.Range(0, BitsInInt);
            var incorrectData = bitIndexes.Except(validIndexDataset);
            if (incorrectData.Any())
            {
                throw new ArgumentException("Входной набор данных содержит значения, которые не могут " +
                    "быть интерпретированы как индекс бита: " + string.Join(", ", incorrectData));
            }

            uint result = 0;
            // Once the check passes, every index lies in 0..31 and keeps its value when cast to
            // byte. Duplicate indexes just set the same bit again, so {1, 3, 3} gives 10.
            var bitIndexes2 = bitIndexes.Select(x => (byte)x);
            foreach (var bitIndex in bitIndexes2)
            {
                BitHelper.SetBit(ref result, bitIndex, true);
            }

            return result;
        }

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
            return ConvertToBoolArray(value, BitsInInt);
        }


        public static bool[] ConvertToBoolArray(IReadOnlyList<byte> bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException();

            // Each byte yields eight flags, with bit i of bytes[k] going to result[k * 8 + i]; an
            // empty list gives an empty array.
            bool[] result = new Boolean[bytes.Count * 8];

            for (int byteIndex = 0; byteIndex < bytes.Count; byteIndex++)
            {
                for (int i = 0; i < 8; i++)
                {
                    var bitIndex = byteIndex * 8 + i;
                    result[bitIndex] = IsBitSet_Internal(bytes[byteIndex], i);
                }
            }

            return result;
        }


        public static byte[] ConvertBoolArrayToByteArray(IReadOnlyList<bool> source)
        {
            // Null throws ArgumentException, and an empty list returns an empty array.
            if (source == null)
                throw new ArgumentException(nameof(source));

            if (source.Count == 0)
                return Array.Empty<byte>();

            // The count is rounded up so a partial last byte is kept: 10 flags need 2 bytes, and
            // the unused high bits of the last byte stay 0.
            byte[] result = new byte[(int)(Math.Ceiling(source.Count / 8.0))];

            for (int i = 0; i < source.Count; i++)
            {
                int byteIndex = i / 8;
                int bitIndex = i % 8;
                // Flag i becomes bit i % 8 of byte i / 8, which reverses the byte-list
                // ConvertToBoolArray.
                result[byteIndex] = BitHelper.SetBit(result[byteIndex], (byte)bitIndex, source[i]);
            }

            return result;
        }


        public static byte GetSubValue(byte bits, byte bitPosition, byte length)
        {
            // Each narrow overload checks length and the end of the field against its own width
            // before widening, so a field cannot reach past the top of the original type.
            if (length < 1 || length > BitsInByte)
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");

            if (bitPosition + length > BitsInByte)
                throw new ArgumentOutOfRangeException($"Sum of {nameof(bitPosition)} and {nameof(length)} out of range");

            return (byte)GetSubValue((ulong)bits, bitPosition, length);
        }

        public static ushort GetSubValue(ushort bits, byte bitPosition, byte length)
        {
            if (length < 1 || length > BitsInShort)
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");

            if (bitPosition + length > BitsInShort)
                throw new ArgumentOutOfRangeException($"Sum of {nameof(bitPosition)} and {nameof(length)} out of range");

            return (ushort)GetSubValue((ulong)bits, bitPosition, length);
        }

        public static uint GetSubValue(uint bits, byte bitPosition, byte length)
        {
            if (length < 1 || length > BitsInInt)
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");

            if (bitPosition + length > BitsInInt)
                throw new ArgumentOutOfRangeException($"Sum of {nameof(bitPosition)} and {nameof(length)} out of range");

            return (uint)GetSubValue((ulong)bits, bitPosition, length);
        }

        /// <summary>
        /// Возвращает значение состоящие из бит со смещением bitPosition длины length
        /// </summary>
        public static ulong GetSubValue(ulong bits, byte bitPosition, byte length)
        {
            if (length < 1 || length > BitsInLong)
                throw new ArgumentOutOfRangeException($"{nameof(length)}={length}");

            if (bitPosition + length > BitsInLong)
                throw new ArgumentOutOfRangeException($"Сумма значений {nameof(bitPosition)} and {nameof(length)} вышла за пределы длины байта");

            // The right shift drops the bits below the field, and the left shift by 64 - length
            // followed by a right shift clears everything above it. For example, bits 0b1011_0110
            // with position 2 and length 3 give 0b101101 and then 0b101, which is 5. With length
            // 64 the shift is 0 and the value passes through unchanged.
            var actualValue = bits >> bitPosition;
            var shift = (byte)(BitsInLong - length);
            return (actualValue << shift) >> shift;
        }

        public static byte SetSubValue(byte targetBits, byte bitPosition, byte length, byte subValue)
        {
            if (length == 0)
                throw new ArgumentOutOfRangeException($"Значение {nameof(length)} должно быть больше 0");

            if (bitPosition + length > BitsInByte)
                throw new ArgumentOutOfRangeException($"Сумма значений {nameof(bitPosition)} and {nameof(length)} вышла за пределы длины байта");

            // energy becomes a mask of length low ones, such as 7 for length 3 and 255 for length
            // 8.
            byte energy = 1;
            for (int i = 2; i <= length; i++)
                energy = (byte)((energy * 2) + 1);

            // subValue must fit in length bits, so 8 with length 3 throws.
            if (subValue != (byte)(subValue & energy))
                throw new ArgumentException($"Значение {nameof(subValue)} больше его размеров заданных через аргументы {nameof(bitPosition)} и {nameof(length)}");

            // обнуляем необходимые биты
            var result = (byte)(targetBits & ~(energy << bitPosition));

            // нам нужно меньше скобок
            subValue = (byte)(subValue << bitPosition);

            // The field is cleared and then the shifted subValue is ORed in: target 0xFF, position
            // 2, length 3 and subValue 5 give 0xE3 | 0x14 = 0xF7.
            return (byte)(result | subValue);
        }

        /// <summary>
        /// Bit i of value becomes element i, so the array length equals the requested width;
        /// (byte)5 gives true, false, true and then five false.
        /// </summary>
        private static bool[] ConvertToBoolArray(ulong value, int sizeValueInBits)
        {
            var result = new bool[sizeValueInBits];
            for (byte i = 0; i < result.Length; i++)
                result[i] = IsBitSet(value, i);

            return result;
        }

        private static bool IsBitSet(ulong flags, int bitPosition, int sizeValueInBits)
        {
            var maxAvailableBitPositionValue = sizeValueInBits - 1;
            if (bitPosition > maxAvailableBitPositionValue)
                throw new ArgumentException($"Value should be between 0 and {maxAvailableBitPositionValue}", nameof(bitPosition));

            var mask = 1ul << bitPosition;
            return (flags & mask) != 0;
        }


        /// <summary>
        /// A byte-only check used by the byte-list conversion; indexes above 7 throw.
        /// </summary>
        private static bool IsBitSet_Internal(byte flags, int index)
        {
            if (index > 7)
                throw new ArgumentOutOfRangeException(nameof(index));

            byte mask = (byte)(1 << index);
            return (flags & mask) > 0;
        }
    }
}
