/*
 * Encodes and decodes DLMS A-XDR values, where each value is a one-byte type tag followed by its
 * content, with numbers written high byte first and lengths in a short or long form. AXdrWriter
 * appends to a growing list, and AXdrReader walks a byte array with a moving Position. The reader
 * throws FormatException on a wrong tag, and ReadByte and ReadBytes throw it on reading past the
 * end. DLMSData joins the two: SerializeWithType runs Serialize on a new writer and returns its
 * bytes, and Deserialize from bytes runs a reader from an offset and reports where it stopped.
 * DLMSStructure writes its tag, its field count and then the fields in order, and on reading it
 * insists on the same count.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// A-XDR data type tags of DLMS/COSEM (IEC 62056-6-2).
    /// </summary>
    public enum DataType : byte
    {
        Null = 0,
        Array = 1,
        Structure = 2,
        Boolean = 3,
        BitString = 4,
        DoubleLong = 5,
        DoubleLongUnsigned = 6,
        OctetString = 9,
        VisibleString = 10,
        Utf8String = 12,
        Bcd = 13,
        Integer = 15,
        Long = 16,
        Unsigned = 17,
        LongUnsigned = 18,
        Long64 = 20,
        Long64Unsigned = 21,
        Enum = 22,
        Float32 = 23,
        Float64 = 24,
        DateTime = 25,
        Date = 26,
        Time = 27,
    }

    /// <summary>
    /// A value that is written to and read from A-XDR bytes with its type tag.
    /// </summary>
    [Serializable]
    public abstract class DLMSData
    {
        /// <summary>Writes the tagged value.</summary>
        public abstract void Serialize(AXdrWriter writer);

        /// <summary>Reads the tagged value.</summary>
        public abstract void Deserialize(AXdrReader reader);

        /// <summary>
        /// Uses a fresh writer, so the result is exactly this value's tag and content; a structure,
        /// for example, starts with 0x02 and its field count.
        /// </summary>
        public byte[] SerializeWithType()
        {
            var writer = new AXdrWriter();
            Serialize(writer);
            return writer.ToArray();
        }

        /// <summary>Reads the value from <paramref name="data"/> at <paramref name="offset"/>; returns the offset after it.</summary>
        public virtual int Deserialize(byte[] data, int offset)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            var reader = new AXdrReader(data, offset);
            Deserialize(reader);
            // Position is the first byte after the value, so the caller can read the next value
            // from the same buffer; a value read as one Unsigned (tag 0x11 and one byte) from
            // offset 3 returns 5.
            return reader.Position;
        }

        public int Deserialize(byte[] data) => Deserialize(data, 0);
    }

    /// <summary>
    /// A structure: its fields are written in order after the structure tag and field count.
    /// </summary>
    public abstract class DLMSStructure : DLMSData
    {
        protected abstract int FieldCount { get; }

        protected abstract void WriteFields(AXdrWriter writer);

        protected abstract void ReadFields(AXdrReader reader);

        public override void Serialize(AXdrWriter writer)
        {
            writer.WriteTag(DataType.Structure);
            writer.WriteLength(FieldCount);
            WriteFields(writer);
        }

        public override void Deserialize(AXdrReader reader)
        {
            reader.ReadTag(DataType.Structure);
            var count = reader.ReadLength();
            // Checked before any field is read, so a structure of another shape fails here instead
            // of having its fields read as the wrong ones.
            if (count != FieldCount)
                throw new FormatException($"Structure of {FieldCount} fields expected, {count} found");
            ReadFields(reader);
        }
    }

    public sealed class AXdrWriter
    {
        private readonly List<byte> _bytes = new List<byte>();

        public byte[] ToArray() => _bytes.ToArray();

        public void WriteTag(DataType type) => _bytes.Add((byte)type);

        /// <summary>
        /// The short form, below 0x80, is the length itself; the long form is 0x80 plus the byte
        /// count, then the length high byte first, so 300 (0x12C) gives 0x82 0x01 0x2C.
        /// </summary>
        public void WriteLength(int length)
        {
            if (length < 0x80)
            {
                _bytes.Add((byte)length);
                return;
            }
            var b = BitConverter.GetBytes((uint)length);
            var n = length > 0xFFFFFF ? 4 : length > 0xFFFF ? 3 : length > 0xFF ? 2 : 1;
            _bytes.Add((byte)(0x80 | n));
            // GetBytes puts the least significant byte first on little-endian hosts, so walking
            // from b[n-1] down writes the high byte first.
            for (var i = n - 1; i >= 0; i--)
                _bytes.Add(b[i]);
        }

        public void WriteRaw(params byte[] bytes) => _bytes.AddRange(bytes);

        /// <summary>
        /// Writes the low size bytes of value, high byte first; 0x1234 with size 2 gives 0x12 0x34.
        /// </summary>
        private void WriteBigEndian(ulong value, int size)
        {
            for (var i = size - 1; i >= 0; i--)
                _bytes.Add((byte)(value >> (8 * i)));
        }

        public void WriteBoolean(bool value) { WriteTag(DataType.Boolean); _bytes.Add((byte)(value ? 1 : 0)); }
        public void WriteInteger(sbyte value) { WriteTag(DataType.Integer); _bytes.Add((byte)value); }
        public void WriteUnsigned(byte value) { WriteTag(DataType.Unsigned); _bytes.Add(value); }
        public void WriteEnum(byte value) { WriteTag(DataType.Enum); _bytes.Add(value); }
        /// <summary>
        /// The unsigned casts keep the two's complement bits, so a Long of -1 is written FF FF and
        /// a DoubleLong of -1 as four FF bytes.
        /// </summary>
        public void WriteLong(short value) { WriteTag(DataType.Long); WriteBigEndian((ushort)value, 2); }
        public void WriteLongUnsigned(ushort value) { WriteTag(DataType.LongUnsigned); WriteBigEndian(value, 2); }
        public void WriteDoubleLong(int value) { WriteTag(DataType.DoubleLong); WriteBigEndian((uint)value, 4); }
        public void WriteDoubleLongUnsigned(uint value) { WriteTag(DataType.DoubleLongUnsigned); WriteBigEndian(value, 4); }

        public void WriteOctetString(byte[] value)
        {
            // A null array is written as an empty string: tag 0x09 and length 0.
            value = value ?? new byte[0];
            WriteTag(DataType.OctetString);
            WriteLength(value.Length);
            _bytes.AddRange(value);
        }

        public void WriteVisibleString(string value)
        {
            // Encoding.ASCII turns characters outside ASCII into '?', and a null string is written
            // as an empty one.
            var bytes = Encoding.ASCII.GetBytes(value ?? string.Empty);
            WriteTag(DataType.VisibleString);
            WriteLength(bytes.Length);
            _bytes.AddRange(bytes);
        }

        /// <summary>Bit string of <paramref name="bitCount"/> bits, first bit in the most significant bit of the first byte.</summary>
        public void WriteBitString(ulong bits, int bitCount)
        {
            WriteTag(DataType.BitString);
            WriteLength(bitCount);
            var byteCount = (bitCount + 7) / 8;
            // Moves the bits up so the first bit lands in the top bit of the first byte and the
            // padding zeros sit at the end; 10 bits 0x3FF take 2 bytes, shift by 6 and are written
            // 0xFF 0xC0.
            var shifted = bits << (byteCount * 8 - bitCount);
            WriteBigEndian(shifted, byteCount);
        }
    }

    public sealed class AXdrReader
    {
        private readonly byte[] _data;

        public AXdrReader(byte[] data, int offset = 0)
        {
            _data = data ?? throw new ArgumentNullException(nameof(data));
            Position = offset;
        }

        public int Position { get; private set; }

        public bool AtEnd => Position >= _data.Length;

        /// <summary>
        /// Looks at the tag without moving Position, so the caller can choose the Read method that
        /// matches it.
        /// </summary>
        public DataType PeekTag() => (DataType)_data[Position];

        public byte ReadByte()
        {
            if (Position >= _data.Length)
                throw new FormatException("Unexpected end of A-XDR data");
            return _data[Position++];
        }

        public byte[] ReadBytes(int count)
        {
            // A count below zero and a count past the end both fail before anything is copied or
            // Position moves.
            if (count < 0 || Position + count > _data.Length)
                throw new FormatException("Unexpected end of A-XDR data");
            var result = new byte[count];
            Array.Copy(_data, Position, result, 0, count);
            Position += count;
            return result;
        }

        public void ReadTag(DataType expected)
        {
            var tag = (DataType)ReadByte();
            if (tag != expected)
                throw new FormatException($"A-XDR tag {expected} expected, {tag} found");
        }

        /// <summary>
        /// Reverse of WriteLength: for 0x82 0x01 0x2C, the low seven bits of the first byte give
        /// the count 2, and then 0x01 and 0x2C give 300.
        /// </summary>
        public int ReadLength()
        {
            int first = ReadByte();
            if (first < 0x80)
                return first;
            var n = first & 0x7F;
            var length = 0;
            for (var i = 0; i < n; i++)
                length = (length << 8) | ReadByte();
            return length;
        }

        private ulong ReadBigEndian(int size)
        {
            ulong value = 0;
            for (var i = 0; i < size; i++)
                value = (value << 8) | ReadByte();
            return value;
        }

        public bool ReadBoolean() { ReadTag(DataType.Boolean); return ReadByte() != 0; }
        public sbyte ReadInteger() { ReadTag(DataType.Integer); return (sbyte)ReadByte(); }
        public byte ReadUnsigned() { ReadTag(DataType.Unsigned); return ReadByte(); }
        public byte ReadEnum() { ReadTag(DataType.Enum); return ReadByte(); }
        /// <summary>
        /// Casting the big-endian value back to the signed type restores the sign, so FF FF reads
        /// as -1.
        /// </summary>
        public short ReadLong() { ReadTag(DataType.Long); return (short)ReadBigEndian(2); }
        public ushort ReadLongUnsigned() { ReadTag(DataType.LongUnsigned); return (ushort)ReadBigEndian(2); }
        public int ReadDoubleLong() { ReadTag(DataType.DoubleLong); return (int)ReadBigEndian(4); }
        public uint ReadDoubleLongUnsigned() { ReadTag(DataType.DoubleLongUnsigned); return (uint)ReadBigEndian(4); }

        public byte[] ReadOctetString()
        {
            ReadTag(DataType.OctetString);
            return ReadBytes(ReadLength());
        }

        public string ReadVisibleString()
        {
            ReadTag(DataType.VisibleString);
            return Encoding.ASCII.GetString(ReadBytes(ReadLength()));
        }

        /// <summary>Reads a bit string; returns its bits with the first bit as the most significant one.</summary>
        public ulong ReadBitString(out int bitCount)
        {
            ReadTag(DataType.BitString);
            bitCount = ReadLength();
            var byteCount = (bitCount + 7) / 8;
            var value = ReadBigEndian(byteCount);
            // Drops the padding bits again: 0xFFC0 read for 10 bits shifts right by 6 to give
            // 0x3FF.
            return value >> (byteCount * 8 - bitCount);
        }

        /// <summary>Reads any simple tagged number as a 64-bit integer (boolean, integers, enum).</summary>
        public long ReadNumber()
        {
            // The tag is read first and picks the width; signed kinds are sign-extended through
            // their casts, so an Integer byte 0xFF returns -1 and a DoubleLongUnsigned FFFFFFFF
            // returns 4294967295.
            var tag = (DataType)ReadByte();
            switch (tag)
            {
                // Boolean is returned as its raw byte, so any non-zero byte comes back unchanged
                // rather than as 1.
                case DataType.Boolean:
                case DataType.Unsigned:
                case DataType.Enum:
                    return ReadByte();
                case DataType.Integer:
                    return (sbyte)ReadByte();
                case DataType.Long:
                    return (short)ReadBigEndian(2);
                case DataType.LongUnsigned:
                    return (ushort)ReadBigEndian(2);
                case DataType.DoubleLong:
                    return (int)ReadBigEndian(4);
                case DataType.DoubleLongUnsigned:
                    return (uint)ReadBigEndian(4);
                case DataType.Long64:
                case DataType.Long64Unsigned:
                    return (long)ReadBigEndian(8);
                // Null, strings, arrays, structures, floats and the date kinds are not numbers
                // here and throw, after their tag has already been consumed.
                default:
                    throw new FormatException($"A-XDR number expected, {tag} found");
            }
        }
    }
}
