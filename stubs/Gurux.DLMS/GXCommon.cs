// Stand-in for the DLMS/COSEM client library: A-XDR coding (IEC 62056-6-2), COSEM date-time and
// HDLC framing helpers (IEC 62056-46: addresses, HCS/FCS).
using System.Text;
using Gurux.DLMS.Enums;

namespace Gurux.DLMS.Internal
{
    public static class GXCommon
    {
        // ---------- lengths ----------
        public static void SetObjectCount(int count, GXByteBuffer bb)
        {
            if (count < 0x80) bb.SetUInt8((byte)count);
            else if (count < 0x100) { bb.SetUInt8(0x81); bb.SetUInt8((byte)count); }
            else if (count < 0x10000) { bb.SetUInt8(0x82); bb.SetUInt16((ushort)count); }
            else { bb.SetUInt8(0x84); bb.SetUInt32((uint)count); }
        }

        public static int GetObjectCount(GXByteBuffer bb)
        {
            int b = bb.GetUInt8();
            return b switch
            {
                < 0x80 => b,
                0x81 => bb.GetUInt8(),
                0x82 => bb.GetUInt16(),
                0x84 => (int)bb.GetUInt32(),
                _ => throw new GXDLMSException("Invalid length")
            };
        }

        // ---------- decoding ----------
        /// <summary>Decodes one A-XDR value at the buffer position.</summary>
        public static object? GetData(GXByteBuffer bb, GXDLMSSettings? settings, out DataType type)
        {
            type = (DataType)bb.GetUInt8();
            switch (type)
            {
                case DataType.None: return null;
                case DataType.Array:
                case DataType.Structure:
                {
                    int count = GetObjectCount(bb);
                    List<object?> list = type == DataType.Array ? new GXArray() : new GXStructure();
                    for (int i = 0; i < count; i++) list.Add(GetData(bb, settings, out _));
                    return list;
                }
                case DataType.Boolean: return bb.GetUInt8() != 0;
                case DataType.BitString:
                {
                    int count = GetObjectCount(bb);
                    int bytes = settings?.BitStringLengthInBytes == true ? count : (count + 7) / 8;
                    int bits = settings?.BitStringLengthInBytes == true ? count * 8 : count;
                    var raw = bb.GetBytes(bytes);
                    var sb = new StringBuilder(bits);
                    for (int i = 0; i < bits; i++) sb.Append((raw[i / 8] & (0x80 >> (i % 8))) != 0 ? '1' : '0');
                    return new GXBitString(sb.ToString());
                }
                case DataType.Int32: return (int)bb.GetUInt32();
                case DataType.UInt32: return bb.GetUInt32();
                case DataType.OctetString: return bb.GetBytes(GetObjectCount(bb));
                case DataType.String: return Encoding.ASCII.GetString(bb.GetBytes(GetObjectCount(bb)));
                case DataType.StringUTF8: return Encoding.UTF8.GetString(bb.GetBytes(GetObjectCount(bb)));
                case DataType.Bcd: return bb.GetUInt8();
                case DataType.Int8: return (sbyte)bb.GetUInt8();
                case DataType.Int16: return (short)bb.GetUInt16();
                case DataType.UInt8: return bb.GetUInt8();
                case DataType.UInt16: return bb.GetUInt16();
                case DataType.Int64: return (long)bb.GetUInt64();
                case DataType.UInt64: return bb.GetUInt64();
                case DataType.Enum: return new GXEnum(bb.GetUInt8());
                case DataType.Float32: return BitConverter.UInt32BitsToSingle(bb.GetUInt32());
                case DataType.Float64: return BitConverter.UInt64BitsToDouble(bb.GetUInt64());
                case DataType.DateTime: return GetDateTime(bb.GetBytes(12), settings?.UseUtc2NormalTime == true);
                // A Date or a Time comes back here as a plain GXDateTime whose missing fields are
                // filled in. The library returns its GXDate and GXTime types instead.
                case DataType.Date: return GetDateTime([.. bb.GetBytes(5), 0xFF, 0xFF, 0xFF, 0xFF, 0x80, 0x00, 0xFF], false);
                case DataType.Time: return GetDateTime([0xFF, 0xFF, 0xFF, 0xFF, 0xFF, .. bb.GetBytes(4), 0x80, 0x00, 0xFF], false);
                default: throw new GXDLMSException($"Unsupported data type {type}");
            }
        }

        // ---------- encoding ----------
        public static DataType GetDLMSDataType(Type? type)
        {
            if (type == null) return DataType.None;
            if (type == typeof(byte[])) return DataType.OctetString;
            if (type == typeof(string)) return DataType.String;
            if (type == typeof(bool)) return DataType.Boolean;
            if (type == typeof(int)) return DataType.Int32;
            if (type == typeof(uint)) return DataType.UInt32;
            if (type == typeof(short)) return DataType.Int16;
            if (type == typeof(ushort)) return DataType.UInt16;
            if (type == typeof(sbyte)) return DataType.Int8;
            if (type == typeof(byte)) return DataType.UInt8;
            if (type == typeof(long)) return DataType.Int64;
            if (type == typeof(ulong)) return DataType.UInt64;
            if (type == typeof(float)) return DataType.Float32;
            if (type == typeof(double)) return DataType.Float64;
            if (typeof(GXDateTime).IsAssignableFrom(type)) return DataType.OctetString;
            if (type == typeof(GXEnum)) return DataType.Enum;
            if (type == typeof(GXBitString)) return DataType.BitString;
            if (typeof(GXStructure).IsAssignableFrom(type)) return DataType.Structure;
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type)) return DataType.Array;
            throw new GXDLMSException($"No DLMS type for {type}");
        }

        /// <summary>Encodes a value as A-XDR; type None takes the type from the value.</summary>
        public static void SetData(GXDLMSSettings? settings, GXByteBuffer bb, DataType type, object? value)
        {
            if (type == DataType.None || (type is DataType.Array or DataType.Structure && value is GXStructure && type == DataType.Array))
            {
                type = GetDLMSDataType(value?.GetType());
            }
            if (value is GXDateTime dt && type is DataType.OctetString or DataType.DateTime)
            {
                var bytes = DateTimeToBytes(dt, settings?.UseUtc2NormalTime == true);
                bb.SetUInt8((byte)type);
                if (type == DataType.OctetString) SetObjectCount(12, bb);
                bb.Set(bytes);
                return;
            }
            bb.SetUInt8((byte)type);
            switch (type)
            {
                case DataType.None: break;
                case DataType.Array:
                case DataType.Structure:
                {
                    var items = ((System.Collections.IEnumerable)value!).Cast<object?>().ToList();
                    SetObjectCount(items.Count, bb);
                    foreach (var item in items) SetData(settings, bb, DataType.None, item);
                    break;
                }
                case DataType.Boolean: bb.SetUInt8(Convert.ToBoolean(value) ? (byte)1 : (byte)0); break;
                case DataType.BitString:
                {
                    string bits = value?.ToString() ?? string.Empty;
                    var raw = new byte[(bits.Length + 7) / 8];
                    for (int i = 0; i < bits.Length; i++) if (bits[i] == '1') raw[i / 8] |= (byte)(0x80 >> (i % 8));
                    SetObjectCount(settings?.BitStringLengthInBytes == true ? raw.Length : bits.Length, bb);
                    bb.Set(raw);
                    break;
                }
                case DataType.Int32: bb.SetUInt32((uint)Convert.ToInt32(value)); break;
                case DataType.UInt32: bb.SetUInt32(Convert.ToUInt32(value)); break;
                case DataType.OctetString:
                {
                    byte[] raw = value is string s ? Encoding.ASCII.GetBytes(s) : (byte[])value!;
                    SetObjectCount(raw.Length, bb);
                    bb.Set(raw);
                    break;
                }
                case DataType.String:
                case DataType.StringUTF8:
                {
                    byte[] raw = value is byte[] b ? b : (type == DataType.String ? Encoding.ASCII : Encoding.UTF8).GetBytes(value?.ToString() ?? string.Empty);
                    SetObjectCount(raw.Length, bb);
                    bb.Set(raw);
                    break;
                }
                case DataType.Bcd: bb.SetUInt8(Convert.ToByte(value)); break;
                case DataType.Int8: bb.SetUInt8((byte)Convert.ToSByte(value)); break;
                case DataType.Int16: bb.SetUInt16((ushort)Convert.ToInt16(value)); break;
                case DataType.UInt8: bb.SetUInt8(Convert.ToByte(value)); break;
                case DataType.UInt16: bb.SetUInt16(Convert.ToUInt16(value)); break;
                case DataType.Int64: bb.SetUInt64((ulong)Convert.ToInt64(value)); break;
                case DataType.UInt64: bb.SetUInt64(Convert.ToUInt64(value)); break;
                case DataType.Enum: bb.SetUInt8(value is GXEnum e ? e.Value : Convert.ToByte(value)); break;
                case DataType.Float32: bb.SetUInt32(BitConverter.SingleToUInt32Bits(Convert.ToSingle(value))); break;
                case DataType.Float64: bb.SetUInt64(BitConverter.DoubleToUInt64Bits(Convert.ToDouble(value))); break;
                default: throw new GXDLMSException($"Unsupported data type {type}");
            }
        }

        public static byte[] GetBytes(object? value, DataType type, GXDLMSSettings? settings = null)
        {
            var bb = new GXByteBuffer();
            SetData(settings, bb, type, value);
            return bb.Array();
        }

        // ---------- COSEM date-time ----------
        public static GXDateTime GetDateTime(byte[] b, bool useUtc2NormalTime)
        {
            var result = new GXDateTime();
            int year = (b[0] << 8) | b[1];
            // An unspecified year (0xFFFF) becomes the current year here, and an out-of-range
            // month, day, hour, minute, second or hundredths byte becomes 1 or 0 in the lines
            // below. The library instead keeps such fields marked as skipped in its GXDateTime
            // skip flags, so this stub loses the information that a field was unspecified.
            if (year == 0xFFFF) year = DateTime.Now.Year;
            int month = b[2] is >= 1 and <= 12 ? b[2] : 1;
            int dow = b[4];
            int daysInMonth = DateTime.DaysInMonth(year, month);
            int day;
            if (b[3] == 0xFE || b[3] == 0xFD)
            {
                result.Extra = b[3] == 0xFE ? DateTimeExtraInfo.LastDay : DateTimeExtraInfo.LastDay2;
                day = b[3] == 0xFE ? daysInMonth : daysInMonth - 1;
                if (dow is >= 1 and <= 7)
                {
                    // Last given weekday of the month.
                    while ((((int)new DateTime(year, month, day).DayOfWeek + 6) % 7) + 1 != dow) day--;
                }
            }
            else
            {
                day = b[3] is >= 1 and <= 31 ? Math.Min((int)b[3], daysInMonth) : 1;
            }
            int hour = b[5] < 24 ? b[5] : 0, minute = b[6] < 60 ? b[6] : 0, second = b[7] < 60 ? b[7] : 0;
            int ms = b[8] < 100 ? b[8] * 10 : 0;
            short deviation = (short)((b[9] << 8) | b[10]);
            var local = new DateTime(year, month, day, hour, minute, second, ms);
            TimeSpan offset;
            if ((ushort)deviation == 0x8000)
            {
                result.DeviationUnknown = true;
                offset = TimeZoneInfo.Local.GetUtcOffset(local);
            }
            else
            {
                offset = TimeSpan.FromMinutes(useUtc2NormalTime ? deviation : -deviation);
            }
            result.Value = new DateTimeOffset(local, offset);
            result.Status = b[11] == 0xFF ? ClockStatus.Ok : (ClockStatus)b[11];
            return result;
        }

        public static byte[] DateTimeToBytes(GXDateTime dt, bool useUtc2NormalTime)
        {
            var v = dt.Value;
            var b = new byte[12];
            // Every field is written from the value, so no field is sent as unspecified (0xFF).
            // The library writes 0xFF for the fields its skip flags mark.
            b[0] = (byte)(v.Year >> 8); b[1] = (byte)v.Year; b[2] = (byte)v.Month;
            b[3] = (dt.Extra & DateTimeExtraInfo.LastDay) != 0 ? (byte)0xFE : (dt.Extra & DateTimeExtraInfo.LastDay2) != 0 ? (byte)0xFD : (byte)v.Day;
            b[4] = (byte)((((int)v.DayOfWeek + 6) % 7) + 1);
            b[5] = (byte)v.Hour; b[6] = (byte)v.Minute; b[7] = (byte)v.Second; b[8] = (byte)(v.Millisecond / 10);
            int deviation = (int)v.Offset.TotalMinutes;
            ushort dev = dt.DeviationUnknown ? (ushort)0x8000 : (ushort)(short)(useUtc2NormalTime ? deviation : -deviation);
            b[9] = (byte)(dev >> 8); b[10] = (byte)dev;
            b[11] = (byte)dt.Status;
            return b;
        }

        // ---------- logical names ----------
        public static byte[] LogicalNameToBytes(string ln) => ln.Split('.').Select(byte.Parse).ToArray();

        public static string ToLogicalName(byte[] ln) => string.Join(".", ln);

        // ---------- HDLC ----------
        /// <summary>CRC-16/X.25 of the HDLC header (HCS) and frame (FCS).</summary>
        public static ushort Crc16(ReadOnlySpan<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
            }
            return (ushort)~crc;
        }

        /// <summary>HDLC address bytes: 7 bits per byte, the last byte's low bit set.</summary>
        public static byte[] EncodeAddress(int value, int size)
        {
            if (size <= 1) return [(byte)((value << 1) | 1)];
            int upper, lower;
            if (size == 2) { upper = (value >> 7) & 0x7F; lower = value & 0x7F; return [(byte)(upper << 1), (byte)((lower << 1) | 1)]; }
            upper = (value >> 14) & 0x3FFF; lower = value & 0x3FFF;
            return [(byte)(((upper >> 7) & 0x7F) << 1), (byte)((upper & 0x7F) << 1), (byte)(((lower >> 7) & 0x7F) << 1), (byte)(((lower & 0x7F) << 1) | 1)];
        }

        /// <summary>Reads an HDLC address; the value keeps 7 bits per byte, upper part first.</summary>
        public static int DecodeAddress(ReadOnlySpan<byte> frame, ref int pos, out int size)
        {
            int value = 0;
            size = 0;
            while (true)
            {
                byte b = frame[pos++];
                size++;
                value = (value << 7) | (b >> 1);
                if ((b & 1) != 0) return value;
                if (size > 4) throw new GXDLMSException("Invalid HDLC address");
            }
        }

        /// <summary>Builds one HDLC frame (flags, format, addresses, control, HCS, information, FCS).</summary>
        public static byte[] BuildFrame(byte control, byte[] destination, byte[] source, ReadOnlySpan<byte> info, bool segmented)
        {
            int headerLength = 2 + destination.Length + source.Length + 1 + 2;
            int length = headerLength + (info.Length > 0 ? info.Length + 2 : 0);
            var frame = new byte[length + 2];
            int p = 0;
            frame[p++] = 0x7E;
            frame[p++] = (byte)(0xA0 | (segmented ? 0x08 : 0) | ((length >> 8) & 0x07));
            frame[p++] = (byte)length;
            destination.CopyTo(frame, p); p += destination.Length;
            source.CopyTo(frame, p); p += source.Length;
            frame[p++] = control;
            ushort hcs = Crc16(frame.AsSpan(1, p - 1));
            frame[p++] = (byte)hcs; frame[p++] = (byte)(hcs >> 8);
            if (info.Length > 0)
            {
                info.CopyTo(frame.AsSpan(p)); p += info.Length;
                ushort fcs = Crc16(frame.AsSpan(1, p - 1));
                frame[p++] = (byte)fcs; frame[p++] = (byte)(fcs >> 8);
            }
            frame[p] = 0x7E;
            return frame;
        }

        /// <summary>HDLC frame length field (bytes between the flags), 0 if the header is not there yet.</summary>
        public static int GetFrameLength(ReadOnlySpan<byte> data)
        {
            if (data.Length < 3 || data[0] != 0x7E || (data[1] & 0xF0) != 0xA0) return 0;
            return ((data[1] & 0x07) << 8) | data[2];
        }

        /// <summary>Checks and splits one HDLC frame.</summary>
        public static void ParseFrame(ReadOnlySpan<byte> frame, out int destination, out int source, out byte control,
            out byte[] info, out bool segmented)
        {
            int length = GetFrameLength(frame);
            if (length == 0 || frame.Length < length + 2 || frame[length + 1] != 0x7E)
                throw new GXDLMSException("Invalid HDLC frame");
            segmented = (frame[1] & 0x08) != 0;
            int pos = 3;
            destination = DecodeAddress(frame, ref pos, out _);
            source = DecodeAddress(frame, ref pos, out _);
            control = frame[pos++];
            if (Crc16(frame.Slice(1, pos - 1)) != (ushort)(frame[pos] | (frame[pos + 1] << 8)))
                throw new GXDLMSException("Invalid HDLC header checksum");
            pos += 2;
            if (pos >= length + 1)
            {
                info = [];
                return;
            }
            if (Crc16(frame.Slice(1, length - 2)) != (ushort)(frame[length - 1] | (frame[length] << 8)))
                throw new GXDLMSException("Invalid HDLC frame checksum");
            info = frame.Slice(pos, length - 1 - pos).ToArray();
        }
    }
}
