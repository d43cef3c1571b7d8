// Stand-in for the DLMS/COSEM client library: growable big-endian byte buffer with a read position.
namespace Gurux.DLMS
{
    public class GXByteBuffer
    {
        private byte[] _data;

        public GXByteBuffer() : this(64) { }

        public GXByteBuffer(int capacity) => _data = new byte[Math.Max(capacity, 16)];

        public GXByteBuffer(ushort capacity) : this((int)capacity) { }

        public GXByteBuffer(byte[] data) : this(data.Length) => Set(data);

        /// <summary>Number of bytes held.</summary>
        public int Size { get; set; }

        /// <summary>Read position.</summary>
        public int Position { get; set; }

        public int Available => Size - Position;

        public byte this[int index] => _data[index];

        public void Clear() { Size = 0; Position = 0; }

        private void Reserve(int count)
        {
            if (Size + count > _data.Length)
            {
                System.Array.Resize(ref _data, Math.Max(_data.Length * 2, Size + count));
            }
        }

        public void Set(ReadOnlySpan<byte> data)
        {
            Reserve(data.Length);
            data.CopyTo(_data.AsSpan(Size));
            Size += data.Length;
        }

        public void Set(byte[] data) => Set((ReadOnlySpan<byte>)data);

        public void SetUInt8(byte value) { Reserve(1); _data[Size++] = value; }

        public void SetUInt8(int index, byte value) => _data[index] = value;

        public void SetUInt16(ushort value) { SetUInt8((byte)(value >> 8)); SetUInt8((byte)value); }

        public void SetUInt32(uint value) { SetUInt16((ushort)(value >> 16)); SetUInt16((ushort)value); }

        public void SetUInt64(ulong value) { SetUInt32((uint)(value >> 32)); SetUInt32((uint)value); }

        private void Need(int count)
        {
            if (Position + count > Size)
            {
                throw new GXDLMSIncompleteException();
            }
        }

        public byte GetUInt8() { Need(1); return _data[Position++]; }

        public ushort GetUInt16() { Need(2); var v = (ushort)((_data[Position] << 8) | _data[Position + 1]); Position += 2; return v; }

        public uint GetUInt32() => ((uint)GetUInt16() << 16) | GetUInt16();

        public ulong GetUInt64() => ((ulong)GetUInt32() << 32) | GetUInt32();

        public byte[] GetBytes(int count) { Need(count); var r = _data.AsSpan(Position, count).ToArray(); Position += count; return r; }

        /// <summary>All bytes held, from the start.</summary>
        public byte[] Array() => _data.AsSpan(0, Size).ToArray();

        public ReadOnlySpan<byte> AsSpan() => _data.AsSpan(0, Size);

        /// <summary>Bytes from the read position to the end.</summary>
        public byte[] Remaining() => _data.AsSpan(Position, Size - Position).ToArray();
    }

    /// <summary>Data ended before a complete value; the caller waits for more bytes.</summary>
    public sealed class GXDLMSIncompleteException : Exception
    {
        public GXDLMSIncompleteException() : base("Not enough data") { }
    }
}
