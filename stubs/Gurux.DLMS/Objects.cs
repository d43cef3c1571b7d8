// Stand-in for the DLMS/COSEM client library: COSEM interface class objects (IEC 62056-6-2) as the
// client sees them: attribute values, their types and which attributes were read.
using System.Text;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Internal;
using Gurux.DLMS.Objects.Enums;

namespace Gurux.DLMS.Objects
{
    /// <summary>
    /// Keeps each attribute's value, type and read flag per object; SetValue turns 12-byte arrays
    /// into date-times and byte arrays into ASCII text where GetUIDataType asks for it. Register
    /// classes scale values only after their scaler_unit attribute has been stored, so reading the
    /// value first keeps it raw; with scaler -2, raw 12345 becomes 123.45. A profile's attribute 3
    /// resolves columns through the parent collection, creating missing objects, and attribute 2
    /// converts cells per column, appends rows to Buffer and returns only those rows. Method 2 of
    /// image transfer finds a block by reference in the array last returned by GetImageBlocks.
    /// </summary>
    public class GXDLMSObject
    {
        private readonly Dictionary<int, object?> _values = new();
        private readonly Dictionary<int, DataType> _types = new();
        private readonly HashSet<int> _read = new();

        public GXDLMSObject(ObjectType type, string ln)
        {
            ObjectType = type;
            LogicalName = ln;
        }

        public ObjectType ObjectType { get; }

        public string LogicalName { get; }

        /// <summary>Collection the object belongs to (used to resolve captured objects).</summary>
        public GXDLMSObjectCollection? Parent { get; internal set; }

        public bool IsRead(int index) => _read.Contains(index);

        public DataType GetDataType(int index) => _types.TryGetValue(index, out var t) ? t : DataType.None;

        public void SetDataType(int index, DataType type) => _types[index] = type;

        /// <summary>Type the attribute is shown as (date-time, text); None keeps the raw value.</summary>
        public virtual DataType GetUIDataType(int index) => DataType.None;

        public object? GetValue(int index) => _values.TryGetValue(index, out var v) ? v : null;

        /// <summary>Stores a value received for an attribute and returns it in the form the caller uses.</summary>
        public virtual object? SetValue(GXDLMSSettings settings, int index, object? value)
        {
            var ui = GetUIDataType(index);
            if (value is byte[] bytes)
            {
                if (ui == DataType.DateTime && bytes.Length == 12) value = GXCommon.GetDateTime(bytes, settings.UseUtc2NormalTime);
                else if (ui == DataType.String) value = Encoding.ASCII.GetString(bytes);
            }
            _values[index] = value;
            _read.Add(index);
            return value;
        }

        public override string ToString() => $"{ObjectType} {LogicalName}";
    }

    public class GXDLMSObjectCollection : List<GXDLMSObject>
    {
        public GXDLMSObject? FindByLN(ObjectType type, string ln)
            => this.FirstOrDefault(o => (type == ObjectType.None || o.ObjectType == type) && o.LogicalName == ln);

        public new void Add(GXDLMSObject item)
        {
            item.Parent = this;
            base.Add(item);
        }

        /// <summary>Returns the object, creating one of the matching class when it is not there yet.</summary>
        public GXDLMSObject FindOrCreate(ObjectType type, string ln)
        {
            var obj = FindByLN(type, ln);
            if (obj != null) return obj;
            obj = type switch
            {
                ObjectType.Data => new GXDLMSData(ln),
                ObjectType.Register => new GXDLMSRegister(ln),
                ObjectType.ExtendedRegister => new GXDLMSExtendedRegister(ln),
                ObjectType.DemandRegister => new GXDLMSDemandRegister(ln),
                ObjectType.Clock => new GXDLMSClock(ln),
                ObjectType.ProfileGeneric => new GXDLMSProfileGeneric(ln),
                ObjectType.ImageTransfer => new GXDLMSImageTransfer(ln),
                _ => new GXDLMSObject(type, ln)
            };
            Add(obj);
            return obj;
        }
    }

    /// <summary>IC 1 Data. Device identification objects (0.0.96.1.x, 1.0.0.2.x, 0.0.42.0.0) are text.</summary>
    public class GXDLMSData : GXDLMSObject
    {
        public GXDLMSData(string ln) : base(ObjectType.Data, ln) { }

        public override DataType GetUIDataType(int index)
        {
            if (index != 2) return DataType.None;
            var g = LogicalName.Split('.');
            bool text = (g[0] == "0" && g[2] == "96" && g[3] == "1") || (g[0] == "1" && g[2] == "0" && g[3] == "2") ||
                        LogicalName == "0.0.42.0.0.255";
            return text ? DataType.String : DataType.None;
        }
    }

    /// <summary>IC 3 Register: value (2) scaled by scaler_unit (3).</summary>
    public class GXDLMSRegister : GXDLMSObject
    {
        public GXDLMSRegister(string ln) : this(ObjectType.Register, ln) { }

        protected GXDLMSRegister(ObjectType type, string ln) : base(type, ln) { }

        public sbyte Scaler { get; private set; }

        public byte Unit { get; private set; }

        protected virtual int ScalerIndex => 3;

        protected virtual bool IsScaled(int index) => index == 2;

        public bool IsScalerRead => IsRead(ScalerIndex);

        public double Scale(object raw) => Math.Round(Convert.ToDouble(raw) * Math.Pow(10, Scaler), Math.Max(0, -(int)Scaler));

        public object Unscale(object value) => Math.Round(Convert.ToDouble(value) / Math.Pow(10, Scaler));

        public override object? SetValue(GXDLMSSettings settings, int index, object? value)
        {
            if (index == ScalerIndex && value is List<object?> su && su.Count == 2)
            {
                Scaler = Convert.ToSByte(su[0]);
                Unit = su[1] is GXEnum e ? e.Value : Convert.ToByte(su[1]);
            }
            else if (IsScaled(index) && IsScalerRead && value is IConvertible and not string and not bool)
            {
                value = Scale(value);
            }
            return base.SetValue(settings, index, value);
        }
    }

    /// <summary>IC 4 Extended register: as Register, plus status (4) and capture time (5).</summary>
    public class GXDLMSExtendedRegister : GXDLMSRegister
    {
        public GXDLMSExtendedRegister(string ln) : base(ObjectType.ExtendedRegister, ln) { }

        public override DataType GetUIDataType(int index) => index == 5 ? DataType.DateTime : DataType.None;
    }

    /// <summary>IC 5 Demand register: current (2) and last (3) average scaled by attribute 4.</summary>
    public class GXDLMSDemandRegister : GXDLMSRegister
    {
        public GXDLMSDemandRegister(string ln) : base(ObjectType.DemandRegister, ln) { }

        protected override int ScalerIndex => 4;

        protected override bool IsScaled(int index) => index is 2 or 3;

        public override DataType GetUIDataType(int index) => index is 6 or 7 ? DataType.DateTime : DataType.None;
    }

    /// <summary>IC 8 Clock.</summary>
    public class GXDLMSClock : GXDLMSObject
    {
        public GXDLMSClock(string ln) : base(ObjectType.Clock, ln)
        {
            SetDataType(2, DataType.OctetString);
        }

        public override DataType GetUIDataType(int index) => index is 2 or 5 or 6 ? DataType.DateTime : DataType.None;
    }

    /// <summary>Column of a profile: attribute and data index of a captured object.</summary>
    public class GXDLMSCaptureObject
    {
        public GXDLMSCaptureObject(int attributeIndex, int dataIndex)
        {
            AttributeIndex = attributeIndex;
            DataIndex = dataIndex;
        }

        public int AttributeIndex { get; set; }

        public int DataIndex { get; set; }
    }

    /// <summary>IC 7 Profile generic: captured objects (3) and buffer rows (2).</summary>
    public class GXDLMSProfileGeneric : GXDLMSObject
    {
        public GXDLMSProfileGeneric(string ln) : base(ObjectType.ProfileGeneric, ln) { }

        public List<GXKeyValuePair<GXDLMSObject, GXDLMSCaptureObject>> CaptureObjects { get; } = new();

        public List<object?[]> Buffer { get; } = new();

        /// <summary>Clears the buffer rows.</summary>
        public void Reset() => Buffer.Clear();

        public override object? SetValue(GXDLMSSettings settings, int index, object? value)
        {
            if (index == 3 && value is IEnumerable<object?> items)
            {
                CaptureObjects.Clear();
                foreach (List<object?> it in items.OfType<List<object?>>())
                {
                    var type = (ObjectType)Convert.ToInt32(it[0]);
                    string ln = GXCommon.ToLogicalName((byte[])it[1]!);
                    var target = Parent?.FindOrCreate(type, ln) ?? new GXDLMSObject(type, ln);
                    CaptureObjects.Add(new(target, new GXDLMSCaptureObject(Convert.ToInt32(it[2]), Convert.ToInt32(it[3]))));
                }
                return base.SetValue(settings, index, value);
            }
            if (index == 2 && value is IEnumerable<object?> rows)
            {
                var added = new List<object?[]>();
                foreach (var row in rows)
                {
                    var cells = (row as IEnumerable<object?>)?.ToArray() ?? [row];
                    for (int i = 0; i < cells.Length && i < CaptureObjects.Count; i++)
                    {
                        cells[i] = ToColumnValue(settings, CaptureObjects[i], cells[i]);
                    }
                    added.Add(cells);
                }
                Buffer.AddRange(added);
                base.SetValue(settings, index, value);
                return added.ToArray();
            }
            return base.SetValue(settings, index, value);
        }

        private static object? ToColumnValue(GXDLMSSettings settings, GXKeyValuePair<GXDLMSObject, GXDLMSCaptureObject> column, object? cell)
        {
            var target = column.Key;
            int attr = column.Value.AttributeIndex;
            if (cell is byte[] b && b.Length == 12 && target.GetUIDataType(attr) == DataType.DateTime)
            {
                return GXCommon.GetDateTime(b, settings.UseUtc2NormalTime);
            }
            if (target is GXDLMSRegister reg && reg.IsScalerRead && cell is IConvertible and not string and not bool &&
                (attr == 2 || (target is GXDLMSDemandRegister && attr == 3)))
            {
                return reg.Scale(cell);
            }
            return cell;
        }
    }

    /// <summary>Entry of image_to_activate_info.</summary>
    public class GXDLMSImageActivateInfo
    {
        public ulong Size { get; set; }
        public byte[]? Identification { get; set; }
        public byte[]? Signature { get; set; }
    }

    /// <summary>IC 11 special day entry.</summary>
    public class GXDLMSSpecialDay
    {
        public ushort Index { get; set; }
        public GXDateTime? Date { get; set; }
        public byte DayId { get; set; }
    }

    /// <summary>IC 18 Image transfer.</summary>
    public class GXDLMSImageTransfer : GXDLMSObject
    {
        private byte[][] _blocks = [];

        public GXDLMSImageTransfer(string ln) : base(ObjectType.ImageTransfer, ln) { }

        public uint ImageBlockSize { get; private set; }
        public string ImageTransferredBlocksStatus { get; private set; } = string.Empty;
        public long ImageFirstNotTransferredBlockNumber { get; private set; }
        public bool ImageTransferEnabled { get; private set; }
        public ImageTransferStatus ImageTransferStatus { get; private set; }
        public GXDLMSImageActivateInfo[] ImageActivateInfo { get; private set; } = [];

        public override object? SetValue(GXDLMSSettings settings, int index, object? value)
        {
            switch (index)
            {
                case 2: ImageBlockSize = Convert.ToUInt32(value); break;
                case 3: ImageTransferredBlocksStatus = value?.ToString() ?? string.Empty; break;
                case 4: ImageFirstNotTransferredBlockNumber = Convert.ToInt64(value); break;
                case 5: ImageTransferEnabled = Convert.ToBoolean(value); break;
                case 6: ImageTransferStatus = (ImageTransferStatus)(value is GXEnum e ? e.Value : Convert.ToInt32(value)); break;
                case 7:
                    ImageActivateInfo = (value as IEnumerable<object?> ?? []).OfType<List<object?>>().Select(s => new GXDLMSImageActivateInfo
                    {
                        Size = Convert.ToUInt64(s[0]),
                        Identification = s[1] as byte[],
                        Signature = s[2] as byte[]
                    }).ToArray();
                    break;
            }
            return base.SetValue(settings, index, value);
        }

        /// <summary>Splits the image into blocks of ImageBlockSize bytes (the last one may be shorter).</summary>
        public byte[][] GetImageBlocks(ReadOnlySpan<byte> image)
        {
            if (ImageBlockSize == 0) throw new GXDLMSException("Image block size is not read");
            int size = (int)ImageBlockSize;
            var blocks = new byte[(image.Length + size - 1) / size][];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = image.Slice(i * size, Math.Min(size, image.Length - i * size)).ToArray();
            }
            _blocks = blocks;
            return blocks;
        }

        /// <summary>Method 1 image_transfer_initiate(structure { identifier, size }).</summary>
        public byte[][] ImageTransferInitiate(GXDLMSClient client, byte[] imageIdentifier, long imageSize)
            => client.Method(this, 1, new GXStructure { imageIdentifier, (uint)imageSize });

        /// <summary>Method 2 image_block_transfer(structure { block number, block }) for a block made by GetImageBlocks.</summary>
        public byte[][] ImageOneBlockTransfer(GXDLMSClient client, byte[]? block)
        {
            int index = Array.IndexOf(_blocks, block);
            if (block == null || index < 0) throw new GXDLMSException("Unknown image block");
            return client.Method(this, 2, new GXStructure { (uint)(index + client.StartingBlockIndex), block });
        }

        /// <summary>Method 3 image_verify.</summary>
        public byte[][] ImageVerify(GXDLMSClient client) => client.Method(this, 3, (sbyte)0);

        /// <summary>Method 4 image_activate.</summary>
        public byte[][] ImageActivate(GXDLMSClient client) => client.Method(this, 4, (sbyte)0);
    }
}
