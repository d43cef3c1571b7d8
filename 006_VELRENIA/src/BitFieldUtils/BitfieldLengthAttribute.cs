/*
 * Marks a field with how many bits it takes when PrimitiveConversion.ToLong packs a struct into an
 * integer.
 */
using System;

namespace BitFieldUtils
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal sealed class BitfieldLengthAttribute : Attribute
    {
        private readonly uint _length;

        public BitfieldLengthAttribute(uint length)
        {
            this._length = length;
        }

        public uint Length
        {
            get { return this._length; }
        }
    }
}
