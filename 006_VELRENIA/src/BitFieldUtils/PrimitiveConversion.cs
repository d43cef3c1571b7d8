/*
 * Packs the fields of a struct that carry BitfieldLengthAttribute into one integer, lowest bits
 * first. ToFourBytesArray then splits the low 32 bits of that integer into little-endian bytes, so
 * anything above bit 31 is lost.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BitFieldUtils
{
    internal static class PrimitiveConversion
    {
        public static long ToLong<T>(T t) where T : struct
        {
            long result = 0;
            var startPosition = 0;

            foreach (var f in t.GetType().GetFields())
            {
                var attrs = f.GetCustomAttributes(typeof(BitfieldLengthAttribute), false);

                if (attrs.Length == 1)
                {
                    var datalength = ((BitfieldLengthAttribute)attrs[0]).Length;

                    long mask = 0;

                    // Builds a mask of datalength low one-bits; for example, a length of 3 gives
                    // 0b111.
                    for (var i = 0; i < (long)datalength; i++)
                    {
                        mask |= (1L << i);
                    }

                    // Each marked field must hold a uint, because the boxed value is unboxed as
                    // uint. Fields are packed in the order GetFields returns them. For example, 5
                    // with length 3 followed by 3 with length 2 gives 5 | 3<<3 = 29.
                    var thisValue = (uint)f.GetValue(t);
                    result |= ((thisValue & mask) << startPosition);

                    startPosition += (int)datalength;
                }
            }

            return result;
        }

        public static byte[] ToFourBytesArray<T>(T t) where T : struct
        {
	        var resultValue = ToLong(t);

			return new[]
			{
				(byte)resultValue,
				(byte)(resultValue >> 8),
				(byte)(resultValue >> 16),
				(byte)(resultValue >> 24),
			};
        }
    }
}
