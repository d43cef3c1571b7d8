// Replacement for ZeroC Ice (not served by any registry): marshalling streams, class values and
// optionals with the calls MireRio's generated code makes. The encoding is this replacement's own
// (little-endian, int sizes, values written inline); both ends of a connection use this library.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Text;

namespace Ice
{
    /// <summary>
    /// Write calls append to a memory buffer that finished() copies out, and InputStream reads the
    /// same layout back in the same order, throwing when a read would pass the end of its buffer.
    /// </summary>
    public enum OptionalFormat { F1, F2, F4, F8, Size, VSize, FSize, Class }

    public enum FormatType { DefaultFormat, CompactFormat, SlicedFormat }

    public enum OperationMode { Normal, Nonmutating, Idempotent }

    /// <summary>An optional (tagged) value.</summary>
    public struct Optional<T>
    {
        private readonly T _value;

        public Optional(T v)
        {
            _value = v;
            HasValue = true;
        }

        public bool HasValue { get; }

        public T Value => HasValue ? _value : throw new InvalidOperationException("Optional has no value");

        public static implicit operator Optional<T>(T v) => new Optional<T>(v);

        public static explicit operator T(Optional<T> v) => v.Value;
    }

    /// <summary>Base of the generated class types.</summary>
    [Serializable]
    public abstract class Value
    {
        public static string ice_staticId() => "::Ice::Object";

        public virtual string ice_id() => ice_staticId();

        protected virtual void iceWriteImpl(OutputStream ostr) { }

        protected virtual void iceReadImpl(InputStream istr) { }

        internal void iceWrite(OutputStream ostr) => iceWriteImpl(ostr);

        internal void iceRead(InputStream istr) => iceReadImpl(istr);
    }

    public class OutputStream
    {
        private readonly MemoryStream _buf = new MemoryStream();
        private readonly byte[] _tmp = new byte[8];

        public OutputStream(Communicator communicator = null)
        {
            Communicator = communicator;
        }

        public Communicator Communicator { get; }

        public byte[] finished() => _buf.ToArray();

        public void writeBlob(byte[] v) => _buf.Write(v, 0, v.Length);

        public void writeByte(byte v) => _buf.WriteByte(v);

        public void writeBool(bool v) => _buf.WriteByte(v ? (byte)1 : (byte)0);

        public void writeShort(short v)
        {
            BinaryPrimitives.WriteInt16LittleEndian(_tmp, v);
            _buf.Write(_tmp, 0, 2);
        }

        public void writeInt(int v)
        {
            BinaryPrimitives.WriteInt32LittleEndian(_tmp, v);
            _buf.Write(_tmp, 0, 4);
        }

        public void writeLong(long v)
        {
            BinaryPrimitives.WriteInt64LittleEndian(_tmp, v);
            _buf.Write(_tmp, 0, 8);
        }

        public void writeFloat(float v) => writeInt(BitConverter.SingleToInt32Bits(v));

        public void writeDouble(double v) => writeLong(BitConverter.DoubleToInt64Bits(v));

        public void writeString(string v)
        {
            var bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
            writeSize(bytes.Length);
            writeBlob(bytes);
        }

        /// <summary>
        /// Every size takes four bytes here, while the Ice encoding writes a size under 255 as a
        /// single byte.
        /// </summary>
        public void writeSize(int v) => writeInt(v);

        /// <summary>
        /// maxValue is ignored and every enumerator takes four bytes, while the Ice encoding writes
        /// small enumerators in fewer bytes.
        /// </summary>
        public void writeEnum(int v, int maxValue) => writeInt(v);

        public void writeByteSeq(byte[] v)
        {
            writeSize(v?.Length ?? 0);
            if (v != null)
                writeBlob(v);
        }

        public void writeShortSeq(short[] v)
        {
            writeSize(v?.Length ?? 0);
            foreach (var x in v ?? Array.Empty<short>())
                writeShort(x);
        }

        public void writeLongSeq(long[] v)
        {
            writeSize(v?.Length ?? 0);
            foreach (var x in v ?? Array.Empty<long>())
                writeLong(x);
        }

        public void writeDoubleSeq(double[] v)
        {
            writeSize(v?.Length ?? 0);
            foreach (var x in v ?? Array.Empty<double>())
                writeDouble(x);
        }

        // Optional members: a presence byte, then the value when present. The tag is not written,
        // both ends read the members in the declared order.
        private bool writeOptional<T>(Optional<T> v)
        {
            writeBool(v.HasValue);
            return v.HasValue;
        }

        public void writeBool(int tag, Optional<bool> v) { if (writeOptional(v)) writeBool(v.Value); }

        public void writeInt(int tag, Optional<int> v) { if (writeOptional(v)) writeInt(v.Value); }

        public void writeLong(int tag, Optional<long> v) { if (writeOptional(v)) writeLong(v.Value); }

        public void writeFloat(int tag, Optional<float> v) { if (writeOptional(v)) writeFloat(v.Value); }

        public void writeDouble(int tag, Optional<double> v) { if (writeOptional(v)) writeDouble(v.Value); }

        public void writeString(int tag, Optional<string> v) { if (writeOptional(v)) writeString(v.Value); }

        public void writeByteSeq(int tag, Optional<byte[]> v) { if (writeOptional(v)) writeByteSeq(v.Value); }

        /// <summary>Writes a class instance inline: a presence byte, its type id and its members.</summary>
        public void writeValue(Value v)
        {
            writeBool(v != null);
            if (v == null)
                return;
            writeString(v.ice_id());
            v.iceWrite(this);
        }

        /// <summary>Values are written inline, so nothing is pending.</summary>
        public void writePendingValues() { }

        /// <summary>
        /// Slices are not marked, and the slice calls on both streams do nothing, while Ice writes
        /// a slice header for each slice.
        /// </summary>
        public void startSlice(string typeId, int compactId, bool last) { }

        public void endSlice() { }

        /// <summary>
        /// A null proxy is written as a false presence byte, while Ice writes a null proxy as an
        /// empty identity.
        /// </summary>
        public void writeProxy(ObjectPrx v)
        {
            var reference = (v as ObjectPrxHelperBase)?.iceReference();
            writeBool(reference != null);
            reference?.write(this);
        }
    }

    public class InputStream
    {
        private readonly byte[] _buf;
        private int _pos;

        public InputStream(Communicator communicator, byte[] buf)
        {
            Communicator = communicator;
            _buf = buf ?? Array.Empty<byte>();
        }

        public Communicator Communicator { get; }

        public int Remaining => _buf.Length - _pos;

        private ReadOnlySpan<byte> take(int count)
        {
            if (count < 0 || count > Remaining)
                throw new UnmarshalOutOfBoundsException();
            var span = new ReadOnlySpan<byte>(_buf, _pos, count);
            _pos += count;
            return span;
        }

        public byte[] readBlob(int count) => take(count).ToArray();

        public byte readByte() => take(1)[0];

        public bool readBool() => take(1)[0] != 0;

        public short readShort() => BinaryPrimitives.ReadInt16LittleEndian(take(2));

        public int readInt() => BinaryPrimitives.ReadInt32LittleEndian(take(4));

        public long readLong() => BinaryPrimitives.ReadInt64LittleEndian(take(8));

        public float readFloat() => BitConverter.Int32BitsToSingle(readInt());

        public double readDouble() => BitConverter.Int64BitsToDouble(readLong());

        public string readString() => Encoding.UTF8.GetString(take(readSize()));

        public int readSize()
        {
            var size = readInt();
            if (size < 0)
                throw new MarshalException("negative size");
            return size;
        }

        /// <summary>Reads a sequence size and checks that the rest of the stream can hold it.</summary>
        public int readAndCheckSeqSize(int minSize)
        {
            var size = readSize();
            if ((long)size * minSize > Remaining)
                throw new UnmarshalOutOfBoundsException();
            return size;
        }

        public int readEnum(int maxValue)
        {
            var v = readInt();
            if (v < 0 || v > maxValue)
                throw new MarshalException($"enumerator value {v} is out of range");
            return v;
        }

        public byte[] readByteSeq() => readBlob(readSize());

        public short[] readShortSeq()
        {
            var v = new short[readAndCheckSeqSize(2)];
            for (var i = 0; i < v.Length; i++)
                v[i] = readShort();
            return v;
        }

        public long[] readLongSeq()
        {
            var v = new long[readAndCheckSeqSize(8)];
            for (var i = 0; i < v.Length; i++)
                v[i] = readLong();
            return v;
        }

        public double[] readDoubleSeq()
        {
            var v = new double[readAndCheckSeqSize(8)];
            for (var i = 0; i < v.Length; i++)
                v[i] = readDouble();
            return v;
        }

        /// <summary>
        /// Tag and format are ignored, so members must be read in the order they were written,
        /// while Ice looks for the tag and skips members it does not know.
        /// </summary>
        public bool readOptional(int tag, OptionalFormat format) => readBool();

        public Optional<bool> readBool(int tag) => readOptional(tag, OptionalFormat.F1) ? readBool() : default;

        public Optional<int> readInt(int tag) => readOptional(tag, OptionalFormat.F4) ? readInt() : default;

        public Optional<long> readLong(int tag) => readOptional(tag, OptionalFormat.F8) ? readLong() : default;

        public Optional<float> readFloat(int tag) => readOptional(tag, OptionalFormat.F4) ? readFloat() : default;

        public Optional<double> readDouble(int tag) => readOptional(tag, OptionalFormat.F8) ? readDouble() : default;

        public Optional<string> readString(int tag) => readOptional(tag, OptionalFormat.VSize) ? readString() : default;

        private static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type>();

        /// <summary>Finds the class of a type id: "::M::C" is the class M.C in a loaded assembly.</summary>
        private static Type resolve(string typeId) => _types.GetOrAdd(typeId, id =>
        {
            var name = id.TrimStart(':').Replace("::", ".");
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? throw new NoValueFactoryException($"no class for type id {id}");
        });

        public void readValue<T>(Action<T> cb) where T : Value
        {
            if (!readBool())
            {
                cb(null);
                return;
            }

            var v = (Value)Activator.CreateInstance(resolve(readString()));
            v.iceRead(this);
            cb(v as T ?? throw new UnexpectedObjectException($"{v.ice_id()} is not a {typeof(T).Name}"));
        }

        /// <summary>Values are read inline, so nothing is pending.</summary>
        public void readPendingValues() { }

        public void startSlice() { }

        public void endSlice() { }

        public ObjectPrx readProxy()
        {
            if (!readBool())
                return null;
            var proxy = new ObjectPrxHelperBase();
            proxy.iceSetup(IceInternal.Reference.read(this));
            return proxy;
        }
    }
}

namespace IceInternal
{
    public static class Patcher
    {
        public static Action<T> arrayReadValue<T>(T[] arr, int index) where T : Ice.Value => v => arr[index] = v;
    }
}

namespace IceUtilInternal
{
    public static class StringUtil
    {
        public static readonly IComparer<string> OrdinalStringComparer = StringComparer.Ordinal;
    }
}
