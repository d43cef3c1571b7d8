#pragma warning disable 1591

namespace MireRio
{
    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class VariantValueTypeHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.VariantValueType v)
        {
            ostr.writeEnum((int)v, 11);
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static MireRio.VariantValueType read(Ice.InputStream istr)
        {
            return (MireRio.VariantValueType)istr.readEnum(11);
        }
    }

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Variant : Ice.Value
    {
        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Variant()
        {
            this.BoolValue = default(Ice.Optional<bool>);
            this.IntValue = default(Ice.Optional<int>);
            this.UintValue = default(Ice.Optional<long>);
            this.FloatValue = default(Ice.Optional<float>);
            this.DoubleValue = default(Ice.Optional<double>);
            this.StringValue = default(Ice.Optional<string>);
            this.ArrayValue = default(Ice.Optional<byte[]>);
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Variant(MireRio.VariantValueType Type, Ice.Optional<bool> BoolValue, Ice.Optional<int> IntValue, Ice.Optional<long> UintValue, Ice.Optional<float> FloatValue, Ice.Optional<double> DoubleValue, Ice.Optional<string> StringValue, Ice.Optional<byte[]> ArrayValue)
        {
            this.Type = Type;
            this.BoolValue = BoolValue;
            this.IntValue = IntValue;
            this.UintValue = UintValue;
            this.FloatValue = FloatValue;
            this.DoubleValue = DoubleValue;
            this.StringValue = StringValue;
            this.ArrayValue = ArrayValue;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static new string ice_staticId()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override string ice_id()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceWriteImpl(Ice.OutputStream ostr_)
        {
            ostr_.startSlice(ice_staticId(), -1, true);
            ostr_.writeEnum((int)Type, 11);
            ostr_.writeBool(1, BoolValue);
            ostr_.writeInt(2, IntValue);
            ostr_.writeLong(3, UintValue);
            ostr_.writeFloat(4, FloatValue);
            ostr_.writeDouble(5, DoubleValue);
            ostr_.writeString(6, StringValue);
            ostr_.writeByteSeq(7, ArrayValue);
            ostr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceReadImpl(Ice.InputStream istr_)
        {
            istr_.startSlice();
            Type = (MireRio.VariantValueType)istr_.readEnum(11);
            BoolValue = istr_.readBool(1);
            IntValue = istr_.readInt(2);
            UintValue = istr_.readLong(3);
            FloatValue = istr_.readFloat(4);
            DoubleValue = istr_.readDouble(5);
            StringValue = istr_.readString(6);
            if(istr_.readOptional(7, Ice.OptionalFormat.VSize))
            {
                byte[] ArrayValue_;
                ArrayValue_ = MireRio.ByteArrayHelper.read(istr_);
                ArrayValue = new Ice.Optional<byte[]>(ArrayValue_);
            }
            else
            {
                ArrayValue = default(Ice.Optional<byte[]>);
            }
            istr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public MireRio.VariantValueType Type;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<bool> BoolValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<int> IntValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<long> UintValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<float> FloatValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<double> DoubleValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<string> StringValue;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public Ice.Optional<byte[]> ArrayValue;

        private const string _id = "::MireRio::Variant";
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class ObjectCommandResultHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.ObjectCommandResult v)
        {
            ostr.writeEnum((int)v, 5);
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static MireRio.ObjectCommandResult read(Ice.InputStream istr)
        {
            return (MireRio.ObjectCommandResult)istr.readEnum(5);
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class OscillogramTypeHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.OscillogramType v)
        {
            ostr.writeEnum((int)v, 2);
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static MireRio.OscillogramType read(Ice.InputStream istr)
        {
            return (MireRio.OscillogramType)istr.readEnum(2);
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class OscillogramFormatHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.OscillogramFormat v)
        {
            ostr.writeEnum((int)v, 1);
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static MireRio.OscillogramFormat read(Ice.InputStream istr)
        {
            return (MireRio.OscillogramFormat)istr.readEnum(1);
        }
    }

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OscillogramItem : Ice.Value
    {
        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public OscillogramItem()
        {
            this.Reason = "";
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public OscillogramItem(long SmObjectId, int Id, double TimestampUtc, string Reason, MireRio.OscillogramType Type, int Size, MireRio.OscillogramFormat Format, byte[] Content)
        {
            this.SmObjectId = SmObjectId;
            this.Id = Id;
            this.TimestampUtc = TimestampUtc;
            this.Reason = Reason;
            this.Type = Type;
            this.Size = Size;
            this.Format = Format;
            this.Content = Content;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static new string ice_staticId()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override string ice_id()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceWriteImpl(Ice.OutputStream ostr_)
        {
            ostr_.startSlice(ice_staticId(), -1, true);
            ostr_.writeLong(SmObjectId);
            ostr_.writeInt(Id);
            ostr_.writeDouble(TimestampUtc);
            ostr_.writeString(Reason);
            ostr_.writeEnum((int)Type, 2);
            ostr_.writeInt(Size);
            ostr_.writeEnum((int)Format, 1);
            MireRio.ByteArrayHelper.write(ostr_, Content);
            ostr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceReadImpl(Ice.InputStream istr_)
        {
            istr_.startSlice();
            SmObjectId = istr_.readLong();
            Id = istr_.readInt();
            TimestampUtc = istr_.readDouble();
            Reason = istr_.readString();
            Type = (MireRio.OscillogramType)istr_.readEnum(2);
            Size = istr_.readInt();
            Format = (MireRio.OscillogramFormat)istr_.readEnum(1);
            Content = MireRio.ByteArrayHelper.read(istr_);
            istr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public long SmObjectId;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int Id;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public double TimestampUtc;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public string Reason;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public MireRio.OscillogramType Type;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int Size;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public MireRio.OscillogramFormat Format;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public byte[] Content;

        private const string _id = "::MireRio::OscillogramItem";
    }

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DeviceProperty : Ice.Value
    {
        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public DeviceProperty()
        {
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public DeviceProperty(int PropertyType, MireRio.Variant PropertyValue)
        {
            this.PropertyType = PropertyType;
            this.PropertyValue = PropertyValue;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public static new string ice_staticId()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override string ice_id()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceWriteImpl(Ice.OutputStream ostr_)
        {
            ostr_.startSlice(ice_staticId(), -1, true);
            ostr_.writeInt(PropertyType);
            ostr_.writeValue(PropertyValue);
            ostr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceReadImpl(Ice.InputStream istr_)
        {
            istr_.startSlice();
            PropertyType = istr_.readInt();
            istr_.readValue<MireRio.Variant>(v => PropertyValue = v);
            istr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int PropertyType;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public MireRio.Variant PropertyValue;

        private const string _id = "::MireRio::DeviceProperty";
    }

    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class NewDeviceData : Ice.Value
    {
        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public NewDeviceData()
        {
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public NewDeviceData(int SmObjectId, int DeviceType, MireRio.DeviceProperty[] Properties)
        {
            this.SmObjectId = SmObjectId;
            this.DeviceType = DeviceType;
            this.Properties = Properties;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public new static string ice_staticId()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public override string ice_id()
        {
            return _id;
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceWriteImpl(Ice.OutputStream ostr_)
        {
            ostr_.startSlice(ice_staticId(), -1, true);
            ostr_.writeInt(SmObjectId);
            ostr_.writeInt(DeviceType);
            MireRio.DevicePropertyListHelper.write(ostr_, Properties);
            ostr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        protected override void iceReadImpl(Ice.InputStream istr_)
        {
            istr_.startSlice();
            SmObjectId = istr_.readInt();
            DeviceType = istr_.readInt();
            Properties = MireRio.DevicePropertyListHelper.read(istr_);
            istr_.endSlice();
        }

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int SmObjectId;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public int DeviceType;

        [System.Runtime.CompilerServices.CompilerGenerated]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
        public MireRio.DeviceProperty[] Properties;

        private const string _id = "::MireRio::NewDeviceData";
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class ByteArrayHelper
    {
        public static void write(Ice.OutputStream ostr, byte[] v)
        {
            ostr.writeByteSeq(v);
        }

        public static byte[] read(Ice.InputStream istr)
        {
            return istr.readByteSeq();
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class LongArrayHelper
    {
        public static void write(Ice.OutputStream ostr, long[] v)
        {
            ostr.writeLongSeq(v);
        }

        public static long[] read(Ice.InputStream istr)
        {
            return istr.readLongSeq();
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class DoubleArrayHelper
    {
        public static void write(Ice.OutputStream ostr, double[] v)
        {
            ostr.writeDoubleSeq(v);
        }

        public static double[] read(Ice.InputStream istr)
        {
            return istr.readDoubleSeq();
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class ShortArrayHelper
    {
        public static void write(Ice.OutputStream ostr, short[] v)
        {
            ostr.writeShortSeq(v);
        }

        public static short[] read(Ice.InputStream istr)
        {
            return istr.readShortSeq();
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class VariantArrayHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.Variant[] v)
        {
            if(v == null)
            {
                ostr.writeSize(0);
            }
            else
            {
                ostr.writeSize(v.Length);
                for(int i = 0; i < v.Length; i++)
                {
                    ostr.writeValue(v[i]);
                }
            }
        }

        public static MireRio.Variant[] read(Ice.InputStream istr)
        {
            MireRio.Variant[] v;
            int len0 = istr.readAndCheckSeqSize(1);
            v = new MireRio.Variant[len0];
            for(int i0 = 0; i0 < len0; i0++)
            {
                istr.readValue(IceInternal.Patcher.arrayReadValue<MireRio.Variant>(v, i0));
            }
            return v;
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class OscillogramListHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.OscillogramItem[] v)
        {
            if(v == null)
            {
                ostr.writeSize(0);
            }
            else
            {
                ostr.writeSize(v.Length);
                for(int i = 0; i < v.Length; i++)
                {
                    ostr.writeValue(v[i]);
                }
            }
        }

        public static MireRio.OscillogramItem[] read(Ice.InputStream istr)
        {
            MireRio.OscillogramItem[] v;
            int len0 = istr.readAndCheckSeqSize(1);
            v = new MireRio.OscillogramItem[len0];
            for(int i0 = 0; i0 < len0; i0++)
            {
                istr.readValue(IceInternal.Patcher.arrayReadValue<MireRio.OscillogramItem>(v, i0));
            }
            return v;
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class DevicePropertyListHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.DeviceProperty[] v)
        {
            if(v == null)
            {
                ostr.writeSize(0);
            }
            else
            {
                ostr.writeSize(v.Length);
                for(int i = 0; i < v.Length; i++)
                {
                    ostr.writeValue(v[i]);
                }
            }
        }

        public static MireRio.DeviceProperty[] read(Ice.InputStream istr)
        {
            MireRio.DeviceProperty[] v;
            int len0 = istr.readAndCheckSeqSize(1);
            v = new MireRio.DeviceProperty[len0];
            for(int i0 = 0; i0 < len0; i0++)
            {
                istr.readValue(IceInternal.Patcher.arrayReadValue<MireRio.DeviceProperty>(v, i0));
            }
            return v;
        }
    }

    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public sealed class NewDevicesListHelper
    {
        public static void write(Ice.OutputStream ostr, MireRio.NewDeviceData[] v)
        {
            if(v == null)
            {
                ostr.writeSize(0);
            }
            else
            {
                ostr.writeSize(v.Length);
                for(int i = 0; i < v.Length; i++)
                {
                    ostr.writeValue(v[i]);
                }
            }
        }

        public static MireRio.NewDeviceData[] read(Ice.InputStream istr)
        {
            MireRio.NewDeviceData[] v;
            int len0 = istr.readAndCheckSeqSize(1);
            v = new MireRio.NewDeviceData[len0];
            for(int i0 = 0; i0 < len0; i0++)
            {
                istr.readValue(IceInternal.Patcher.arrayReadValue<MireRio.NewDeviceData>(v, i0));
            }
            return v;
        }
    }
}
