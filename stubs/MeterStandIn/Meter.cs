// Stand-in for a SPODES electricity meter (a device, not a product part): the meter's own state
// (identification, clock, registers with scalers, a load profile, image transfer) as COSEM
// objects, read, written and invoked by the server in MeterSession.
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Internal;

namespace MeterStandIn;

/// <summary>Result of a get: data-access-result 0 with the value and its type, or an error code.</summary>
public readonly record struct GetResult(byte Error, DataType Type, object? Value)
{
    public static GetResult Fail(ErrorCode e) => new((byte)e, DataType.None, null);
}

public sealed class Meter
{
    public const string ClockLn = "0.0.1.0.0.255";
    private readonly object _sync = new();
    private TimeSpan _clockShift;
    private readonly Dictionary<string, (DataType Type, object Value, sbyte Scaler, byte Unit)> _registers = new()
    {
        ["1.0.1.8.0.255"] = (DataType.UInt32, 123456u, 0, 30),
        ["1.0.32.7.0.255"] = (DataType.UInt16, (ushort)2301, -1, 35),
        ["1.0.31.7.0.255"] = (DataType.UInt32, 5012u, -3, 33),
        ["1.0.14.7.0.255"] = (DataType.UInt16, (ushort)5000, -2, 44),
    };
    private readonly Dictionary<string, (DataType Type, object Value, bool Writable)> _data;
    private readonly List<object?[]> _profile = new();
    private static readonly (ushort Class, string Ln, sbyte Attr)[] ProfileColumns =
        [(8, ClockLn, 2), (3, "1.0.1.8.0.255", 2), (3, "1.0.32.7.0.255", 2)];

    // Image transfer (IC 18) state.
    private const uint ImageBlockSize = 64;
    private byte[] _imageId = [];
    private uint _imageSize;
    private bool[] _blocks = [];
    private byte[] _image = [];
    private byte _imageStatus;
    private GXArray _imageInfo = new();

    public Meter(string serialNumber = "01234567890123", string firmwareId = "2.1.5")
    {
        SerialNumber = serialNumber;
        _data = new()
        {
            ["0.0.96.1.0.255"] = (DataType.OctetString, System.Text.Encoding.ASCII.GetBytes(serialNumber), false),
            ["1.0.0.2.128.255"] = (DataType.OctetString, System.Text.Encoding.ASCII.GetBytes(firmwareId), false),
            ["1.0.0.8.4.255"] = (DataType.UInt16, (ushort)1800, true),
        };
        // Six half-hour rows ending at the last half hour before start.
        var now = Now;
        var last = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, now.Minute >= 30 ? 30 : 0, 0, now.Offset);
        for (int i = 0; i < 6; i++)
        {
            var at = last.AddMinutes(-30 * (5 - i));
            _profile.Add([at, 120000u + (uint)i * 100, (ushort)(2290 + i)]);
        }
    }

    public string SerialNumber { get; }

    /// <summary>Passwords per client address (low-level secret; also the key of HLS mechanism 2).</summary>
    public Dictionary<int, string> Passwords { get; } = new() { [32] = "12345678", [48] = "87654321", [100] = "87654321", [101] = "12345678" };

    /// <summary>Keys of HLS mechanism 5 (GMAC).</summary>
    public byte[] AuthenticationKey { get; } = Convert.FromHexString("000102030405060708090A0B0C0D0E0F");
    public byte[] BlockCipherKey { get; } = Convert.FromHexString("101112131415161718191A1B1C1D1E1F");
    public byte[] SystemTitle { get; } = "VLNV0001"u8.ToArray();

    /// <summary>Local time zone of the meter (minutes east of UTC).</summary>
    public short TimeZone { get; } = 180;

    public DateTimeOffset Now
    {
        get { lock (_sync) return DateTimeOffset.UtcNow.Add(_clockShift).ToOffset(TimeSpan.FromMinutes(TimeZone)); }
    }

    public byte ImageStatus { get { lock (_sync) return _imageStatus; } }

    /// <summary>Client addresses allowed to write and invoke methods.</summary>
    public static bool IsConfigurator(int clientAddress) => clientAddress is 48 or 100;

    public GetResult Get(ushort classId, string ln, int attr, GXStructure? range)
    {
        lock (_sync)
        {
            // None of the classes here answers attribute 1 (logical_name), which every COSEM
            // interface class defines. A get of attribute 1 falls through to the undefined-object
            // result at the end of this switch.
            switch (classId)
            {
                case 1 when _data.TryGetValue(ln, out var d) && attr == 2:
                    return new(0, d.Type, d.Value);
                case 3 when _registers.TryGetValue(ln, out var r):
                    return attr switch
                    {
                        2 => new(0, r.Type, r.Value),
                        3 => new(0, DataType.Structure, new GXStructure { r.Scaler, new GXEnum(r.Unit) }),
                        _ => GetResult.Fail(ErrorCode.UndefinedObject)
                    };
                case 8 when ln == ClockLn:
                    // The clock's status (4), deviation (7) and enabled (8) are fixed values here.
                    // Attribute 9 (clock_base), which the clock class defines, is not served and
                    // gives undefined-object.
                    return attr switch
                    {
                        2 => new(0, DataType.OctetString, new GXDateTime(Now)),
                        3 => new(0, DataType.Int16, TimeZone),
                        4 => new(0, DataType.UInt8, (byte)0),
                        5 => new(0, DataType.OctetString, Transition(3, 2)),
                        6 => new(0, DataType.OctetString, Transition(10, 3)),
                        7 => new(0, DataType.Int8, (sbyte)60),
                        8 => new(0, DataType.Boolean, true),
                        _ => GetResult.Fail(ErrorCode.UndefinedObject)
                    };
                case 7 when ln == "1.0.99.1.0.255":
                    // Capture_period and both entry counts are fixed. No capture ever adds a row:
                    // the six rows built in the constructor are all the buffer holds. Sort_method
                    // (5) and sort_object (6) are not served.
                    return attr switch
                    {
                        2 => ProfileRows(range),
                        3 => new(0, DataType.Array, CaptureObjects()),
                        4 => new(0, DataType.UInt32, 1800u),
                        7 or 8 => new(0, DataType.UInt32, (uint)_profile.Count),
                        _ => GetResult.Fail(ErrorCode.UndefinedObject)
                    };
                case 18 when ln == "0.0.44.0.0.255":
                    return attr switch
                    {
                        2 => new(0, DataType.UInt32, ImageBlockSize),
                        3 => new(0, DataType.BitString, string.Concat(_blocks.Select(b => b ? '1' : '0'))),
                        4 => new(0, DataType.UInt32, (uint)FirstMissingBlock()),
                        5 => new(0, DataType.Boolean, true),
                        6 => new(0, DataType.Enum, new GXEnum(_imageStatus)),
                        7 => new(0, DataType.Array, _imageInfo),
                        _ => GetResult.Fail(ErrorCode.UndefinedObject)
                    };
            }
            return GetResult.Fail(ErrorCode.UndefinedObject);
        }
    }

    public ErrorCode Set(ushort classId, string ln, int attr, object? value)
    {
        lock (_sync)
        {
            if (classId == 1 && attr == 2 && _data.TryGetValue(ln, out var d))
            {
                if (!d.Writable) return ErrorCode.ReadWriteDenied;
                if (value == null || GXCommon.GetDLMSDataType(value.GetType()) != d.Type) return ErrorCode.UnmatchedType;
                _data[ln] = (d.Type, value, true);
                return ErrorCode.Ok;
            }
            if (classId == 8 && ln == ClockLn && attr == 2)
            {
                if (value is not byte[] { Length: 12 } b) return ErrorCode.UnmatchedType;
                var time = GXCommon.GetDateTime(b, false);
                var target = time.DeviationUnknown ? new DateTimeOffset(time.Value.DateTime, TimeSpan.FromMinutes(TimeZone)) : time.Value;
                _clockShift = target - DateTimeOffset.UtcNow;
                return ErrorCode.Ok;
            }
            // Only the clock time is writable here. The clock class also defines time_zone and the
            // daylight-saving attributes as writable, but writes to them are refused with
            // read-write-denied, as are writes to the register values.
            return _registers.ContainsKey(ln) || classId is 7 or 8 or 18 ? ErrorCode.ReadWriteDenied : ErrorCode.UndefinedObject;
        }
    }

    public (ErrorCode Result, object? Return) Invoke(ushort classId, string ln, int method, object? args)
    {
        lock (_sync)
        {
            if (classId == 8 && ln == ClockLn && method == 6)
            {
                // shift_time(long): -900..900 seconds.
                int seconds = Convert.ToInt32(args);
                if (seconds is < -900 or > 900) return (ErrorCode.OtherReason, null);
                _clockShift += TimeSpan.FromSeconds(seconds);
                return (ErrorCode.Ok, null);
            }
            if (classId == 18 && ln == "0.0.44.0.0.255")
            {
                return ImageMethod(method, args);
            }
            return (ErrorCode.UndefinedObject, null);
        }
    }

    private GXDateTime Transition(int month, int hour) => new(new DateTimeOffset(LastSunday(Now.Year, month).AddHours(hour), TimeSpan.FromMinutes(TimeZone)))
    {
        Extra = DateTimeExtraInfo.LastDay
    };

    private static DateTime LastSunday(int year, int month)
    {
        var d = new DateTime(year, month, DateTime.DaysInMonth(year, month));
        while (d.DayOfWeek != DayOfWeek.Sunday) d = d.AddDays(-1);
        return d;
    }

    private static GXArray CaptureObjects()
    {
        var a = new GXArray();
        foreach (var c in ProfileColumns) a.Add(new GXStructure { c.Class, GXCommon.LogicalNameToBytes(c.Ln), c.Attr, (ushort)0 });
        return a;
    }

    private int ColumnOf(List<object?> definition)
    {
        ushort cls = Convert.ToUInt16(definition[0]);
        string ln = GXCommon.ToLogicalName((byte[])definition[1]!);
        sbyte attr = Convert.ToSByte(definition[2]);
        return Array.FindIndex(ProfileColumns, c => c.Class == cls && c.Ln == ln && c.Attr == attr);
    }

    private object? ToComparable(object? value)
    {
        if (value is byte[] { Length: 12 } b)
        {
            var t = GXCommon.GetDateTime(b, false);
            return t.DeviationUnknown ? new DateTimeOffset(t.Value.DateTime, TimeSpan.FromMinutes(TimeZone)) : t.Value;
        }
        return value;
    }

    private static int Compare(object? a, object? b)
        => a is DateTimeOffset x && b is DateTimeOffset y ? x.CompareTo(y) : Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));

    /// <summary>Buffer rows, all or by range_descriptor (selector 1), optionally with an equality filter (fifth element).</summary>
    private GetResult ProfileRows(GXStructure? range)
    {
        IEnumerable<object?[]> rows = _profile;
        int[] columns = Enumerable.Range(0, ProfileColumns.Length).ToArray();
        // Any non-null range is read as a range_descriptor. The profile generic class also defines
        // entry_descriptor (selector 2), which this method does not handle.
        if (range != null)
        {
            int col = ColumnOf((List<object?>)range[0]!);
            if (col < 0) return GetResult.Fail(ErrorCode.UnavailableObject);
            object? from = ToComparable(range[1]), to = ToComparable(range[2]);
            rows = rows.Where(r => Compare(r[col], from) >= 0 && Compare(r[col], to) <= 0);
            if (range[3] is List<object?> selected && selected.Count > 0)
            {
                columns = selected.Select(s => ColumnOf((List<object?>)s!)).ToArray();
                if (columns.Any(c => c < 0)) return GetResult.Fail(ErrorCode.UnavailableObject);
            }
            if (range.Count > 4 && range[4] is List<object?> filter)
            {
                int fc = ColumnOf(filter);
                if (fc < 0) return GetResult.Fail(ErrorCode.UnavailableObject);
                var value = filter[4];
                // A byte filter is compared with the A-XDR value bytes of the cell (its type tag left out).
                rows = rows.Where(r => value is byte[] fb ? fb.AsSpan().SequenceEqual(GXCommon.GetBytes(r[fc] is DateTimeOffset t ? new GXDateTime(t) : r[fc], DataType.None).AsSpan(1)) : Equals(r[fc], value));
            }
        }
        var result = new GXArray();
        foreach (var r in rows)
        {
            var s = new GXStructure();
            foreach (int c in columns) s.Add(r[c] is DateTimeOffset t ? new GXDateTime(t) : r[c]);
            result.Add(s);
        }
        return new(0, DataType.Array, result);
    }

    private int FirstMissingBlock()
    {
        int i = Array.IndexOf(_blocks, false);
        return i < 0 ? _blocks.Length : i;
    }

    private (ErrorCode, object?) ImageMethod(int method, object? args)
    {
        switch (method)
        {
            case 1:
            {
                var s = (List<object?>)args!;
                _imageId = (byte[])s[0]!;
                _imageSize = Convert.ToUInt32(s[1]);
                _blocks = new bool[(_imageSize + ImageBlockSize - 1) / ImageBlockSize];
                _image = new byte[_imageSize];
                _imageInfo = new GXArray();
                _imageStatus = 1;
                return (ErrorCode.Ok, null);
            }
            case 2:
            {
                var s = (List<object?>)args!;
                uint n = Convert.ToUInt32(s[0]);
                var block = (byte[])s[1]!;
                if (_imageStatus != 1 || n >= _blocks.Length) return (ErrorCode.DataBlockNumberInvalid, null);
                block.CopyTo(_image, n * ImageBlockSize);
                _blocks[n] = true;
                return (ErrorCode.Ok, null);
            }
            case 3:
            {
                if (_imageStatus != 1 || FirstMissingBlock() < _blocks.Length) return (ErrorCode.OtherReason, null);
                // The image ends with the CRC-32 of everything before it (little-endian).
                uint crc = Crc32(_image.AsSpan(0, _image.Length - 4));
                bool ok = BitConverter.ToUInt32(_image, _image.Length - 4) == crc;
                _imageStatus = ok ? (byte)3 : (byte)4;
                if (ok) _imageInfo = new GXArray { new GXStructure { _imageSize, _imageId, _image[^4..] } };
                return (ErrorCode.Ok, null);
            }
            case 4:
                // Activation only moves the status to 6 (activation successful). Nothing else in
                // the meter changes, including the firmware identifier stored under
                // 1.0.0.2.128.255.
                if (_imageStatus != 3) return (ErrorCode.OtherReason, null);
                _imageStatus = 6;
                return (ErrorCode.Ok, null);
        }
        return (ErrorCode.UndefinedObject, null);
    }

    private static uint Crc32(ReadOnlySpan<byte> data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }
}
