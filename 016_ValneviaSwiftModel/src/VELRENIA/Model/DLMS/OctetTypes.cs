/*
 * Holds the DLMS value types built on octet strings: a plain byte string, the six-byte logical
 * name, the date, time and date-time, and a typed array. Each DLMSData here reads and writes
 * through AXdrWriter and AXdrReader; the time and date-time pack their fields into a fixed byte
 * array, write it as an octet string and reject any other length on reading. OctetDateTime is made
 * of an OctetDate in bytes 0-4, an OctetTime in bytes 5-8, the deviation in bytes 9-10 and the
 * clock status in byte 11. Bytes of 0xFF, a year of 0xFFFF and a deviation of 0x8000 mark
 * unspecified fields, and conversions to .NET types map them to zero or to MinValue.
 */
using System;
using System.Globalization;
using System.Linq;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// DLMS octet-string.
    /// </summary>
    [Serializable]
    public class OctetString : DLMSData
    {
        private byte[] _bytes = new byte[0];

        public byte[] Bytes
        {
            get => _bytes;
            // Null becomes an empty array, so Bytes is never null and AsString and Serialize need
            // no null check.
            set => _bytes = value ?? new byte[0];
        }

        /// <summary>Dotted decimal form of the bytes, e.g. "192.168.0.1".</summary>
        public string AsString
        {
            get => string.Join(".", Bytes.Select(b => b.ToString(CultureInfo.InvariantCulture)));
            // Parts are trimmed and parsed as decimal bytes, so " 10. 0.0.1" gives 0x0A 0x00 0x00
            // 0x01; a part above 255 throws, and null or empty text gives no bytes.
            set => Bytes = string.IsNullOrEmpty(value)
                ? new byte[0]
                : value.Split('.').Select(s => byte.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
        }

        public override void Serialize(AXdrWriter writer) => writer.WriteOctetString(Bytes);

        public override void Deserialize(AXdrReader reader) => Bytes = reader.ReadOctetString();

        public override string ToString() => AsString;
    }

    /// <summary>
    /// OBIS logical name of a COSEM object: six bytes written "A.B.C.D.E.F".
    /// </summary>
    [Serializable]
    public class LogicalName : OctetString, IEquatable<LogicalName>
    {
        public LogicalName()
        {
            // Starts as six zero bytes, so Bytes holds six entries from the start.
            Bytes = new byte[6];
        }

        public LogicalName(string logicalName)
        {
            Set(logicalName);
        }

        public LogicalName(byte[] bytes)
        {
            if (bytes == null || bytes.Length != 6)
                throw new FormatException("A logical name has 6 bytes");
            // Cloned so that later changes to the caller's array do not change the name.
            Bytes = (byte[])bytes.Clone();
        }

        public void Set(string logicalName)
        {
            var parts = (logicalName ?? string.Empty).Split('.');
            // NumberStyles.None allows digits only, so signs and spaces fail; "1.0.32.7.0.255"
            // passes, while "1.0.32.7.0" has only five parts and "1.0.32.7.0.256" does not fit a
            // byte.
            if (parts.Length != 6 || !parts.All(p => byte.TryParse(p, NumberStyles.None, CultureInfo.InvariantCulture, out _)))
                throw new FormatException(string.Format(Properties.Resources.OBISCodeWrongFormat, string.Empty, logicalName, string.Empty));
            Bytes = parts.Select(p => byte.Parse(p, CultureInfo.InvariantCulture)).ToArray();
        }

        public override void Deserialize(AXdrReader reader)
        {
            var bytes = reader.ReadOctetString();
            // The base OctetString accepts any length, but a logical name must read exactly six
            // bytes.
            if (bytes.Length != 6)
                throw new FormatException("A logical name has 6 bytes");
            Bytes = bytes;
        }

        public bool Equals(LogicalName other) => other != null && Bytes.SequenceEqual(other.Bytes);

        public override bool Equals(object obj) => Equals(obj as LogicalName);

        /// <summary>
        /// Hashing the dotted text agrees with Equals, because equal bytes always give equal text.
        /// </summary>
        public override int GetHashCode() => AsString.GetHashCode();

        /// <summary>
        /// A null name converts to a null string.
        /// </summary>
        public static implicit operator string(LogicalName name) => name?.AsString;

        public static explicit operator LogicalName(string name) => name == null ? null : new LogicalName(name);
    }

    /// <summary>
    /// DLMS date (5 bytes): year (0xFFFF not specified), month, day of month, day of week (0xFF not specified).
    /// </summary>
    [Serializable]
    public class OctetDate
    {
        public const ushort NotSpecifiedYear = 0xFFFF;
        public const byte NotSpecified = 0xFF;

        public ushort Year { get; set; } = NotSpecifiedYear;
        public byte Month { get; set; } = NotSpecified;
        public byte DayOfMonth { get; set; } = NotSpecified;
        public byte DayOfWeek { get; set; } = NotSpecified;

        /// <summary>
        /// DayOfWeek is not required for a date to count as specified.
        /// </summary>
        public bool IsSpecified => Year != NotSpecifiedYear && Month != NotSpecified && DayOfMonth != NotSpecified;

        /// <summary>
        /// The year goes high byte first, so 2000 (0x07D0) is written 0x07 0xD0.
        /// </summary>
        internal byte[] ToBytes() => new[] { (byte)(Year >> 8), (byte)Year, Month, DayOfMonth, DayOfWeek };

        /// <summary>
        /// Needs five bytes from offset and checks no length itself; the bare path of
        /// OctetDateTime.Deserialize checks for 12 bytes before calling it.
        /// </summary>
        internal void FromBytes(byte[] b, int offset)
        {
            Year = (ushort)((b[offset] << 8) | b[offset + 1]);
            Month = b[offset + 2];
            DayOfMonth = b[offset + 3];
            DayOfWeek = b[offset + 4];
        }

        internal void Set(DateTime value)
        {
            Year = (ushort)value.Year;
            Month = (byte)value.Month;
            DayOfMonth = (byte)value.Day;
            // DLMS counts Monday as 1 and Sunday as 7.
            DayOfWeek = (byte)(value.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)value.DayOfWeek);
        }

        internal void Clear()
        {
            Year = NotSpecifiedYear;
            Month = DayOfMonth = DayOfWeek = NotSpecified;
        }
    }

    /// <summary>
    /// DLMS time (4 bytes): hour, minute, second, hundredths; 0xFF is not specified. Written as an octet-string.
    /// </summary>
    [Serializable]
    public class OctetTime : DLMSData
    {
        public byte Hour { get; set; }
        public byte Minute { get; set; }
        public byte Second { get; set; }
        public byte Hundredths { get; set; }

        public TimeSpan AsTimeSpan
        {
            // Unspecified parts count as zero and hundredths become milliseconds, so hour 10,
            // minute 0xFF, second 30 and 50 hundredths give 10:00:30.500.
            get => new TimeSpan(0, Part(Hour), Part(Minute), Part(Second), Part(Hundredths) * 10);
            set
            {
                Hour = (byte)value.Hours;
                Minute = (byte)value.Minutes;
                Second = (byte)value.Seconds;
                // Whole days are dropped and milliseconds are cut down to hundredths, so 123 ms
                // becomes 12.
                Hundredths = (byte)(value.Milliseconds / 10);
            }
        }

        private static int Part(byte b) => b == OctetDate.NotSpecified ? 0 : b;

        internal byte[] ToBytes() => new[] { Hour, Minute, Second, Hundredths };

        internal void FromBytes(byte[] b, int offset)
        {
            Hour = b[offset];
            Minute = b[offset + 1];
            Second = b[offset + 2];
            Hundredths = b[offset + 3];
        }

        public override void Serialize(AXdrWriter writer) => writer.WriteOctetString(ToBytes());

        public override void Deserialize(AXdrReader reader)
        {
            var bytes = reader.ReadOctetString();
            if (bytes.Length != 4)
                throw new FormatException("A DLMS time has 4 bytes");
            FromBytes(bytes, 0);
        }
    }

    /// <summary>
    /// DLMS date-time (12 bytes): date, time, deviation from UTC in minutes (local = UTC - deviation,
    /// 0x8000 not specified) and clock status (bit 7: daylight saving active). Written as an octet-string.
    /// </summary>
    [Serializable]
    public class OctetDateTime : DLMSData
    {
        /// <summary>
        /// The unchecked cast keeps the bit pattern 0x8000, which is short.MinValue.
        /// </summary>
        public const short DeviationNotSpecified = unchecked((short)0x8000);
        public const byte DaylightSavingActive = 0x80;

        public OctetDate Date { get; } = new OctetDate();
        public OctetTime Time { get; } = new OctetTime();
        public short Deviation { get; set; } = DeviationNotSpecified;
        public byte ClockStatus { get; set; } = OctetDate.NotSpecified;

        /// <summary>True when the clock status is known and daylight saving is not active.</summary>
        public bool Winter => ClockStatus != OctetDate.NotSpecified && (ClockStatus & DaylightSavingActive) == 0;

        /// <summary>
        /// The local date and time; setting it changes the date and time fields only, deviation and
        /// status stay as they are.
        /// </summary>
        public DateTime AsDateTime
        {
            get
            {
                // A date with any unspecified part gives MinValue, and the time is then ignored.
                if (!Date.IsSpecified)
                    return DateTime.MinValue;
                // A month or day outside the calendar range, such as month 13 or day 0, makes the
                // DateTime constructor throw.
                return new DateTime(Date.Year, Date.Month, Date.DayOfMonth).Add(Time.AsTimeSpan);
            }
            set
            {
                // Date.Set also fills in the day of week from the value; the value's Kind is not
                // kept.
                Date.Set(value);
                Time.AsTimeSpan = value.TimeOfDay;
            }
        }

        /// <summary>The local date and time with its UTC offset (zero when the deviation is not specified).</summary>
        public DateTimeOffset AsDateTimeOffset
        {
            get
            {
                // Because local time is UTC minus the deviation, the offset is the negated
                // deviation, so a deviation of -60 gives +01:00.
                var offset = Deviation == DeviationNotSpecified ? TimeSpan.Zero : TimeSpan.FromMinutes(-Deviation);
                return new DateTimeOffset(DateTime.SpecifyKind(AsDateTime, DateTimeKind.Unspecified), offset);
            }
            set
            {
                AsDateTime = value.DateTime;
                // The reverse mapping: an offset of +02:00 stores a deviation of -120, and
                // ClockStatus is left as it was.
                Deviation = (short)-value.Offset.TotalMinutes;
            }
        }

        internal byte[] ToBytes()
        {
            var result = new byte[12];
            Date.ToBytes().CopyTo(result, 0);
            Time.ToBytes().CopyTo(result, 5);
            // The deviation goes high byte first; -120 is written 0xFF 0x88.
            result[9] = (byte)(Deviation >> 8);
            result[10] = (byte)Deviation;
            result[11] = ClockStatus;
            return result;
        }

        internal void FromBytes(byte[] b, int offset)
        {
            Date.FromBytes(b, offset);
            Time.FromBytes(b, offset + 5);
            // The short cast brings the sign back, so 0xFF 0x88 reads as -120.
            Deviation = (short)((b[offset + 9] << 8) | b[offset + 10]);
            ClockStatus = b[offset + 11];
        }

        public override void Serialize(AXdrWriter writer) => writer.WriteOctetString(ToBytes());

        public override void Deserialize(AXdrReader reader)
        {
            var bytes = reader.ReadOctetString();
            if (bytes.Length != 12)
                throw new FormatException("A DLMS date-time has 12 bytes");
            FromBytes(bytes, 0);
        }

        /// <summary>Accepts the tagged value and also the bare 12 bytes.</summary>
        public override int Deserialize(byte[] data, int offset)
        {
            // When exactly 12 bytes are left and the first one is not the octet-string tag, they
            // are taken as a bare date-time; anything else, including the 14-byte tagged form,
            // goes through the reader.
            if (data != null && data.Length - offset == 12 && data[offset] != (byte)DataType.OctetString)
            {
                FromBytes(data, offset);
                return offset + 12;
            }
            return base.Deserialize(data, offset);
        }
    }

    /// <summary>
    /// DLMS array of one kind of element.
    /// </summary>
    public class DLMSArray<T> : DLMSData where T : DLMSData, new()
    {
        public System.Collections.Generic.List<T> Items { get; } = new System.Collections.Generic.List<T>();

        public override void Serialize(AXdrWriter writer)
        {
            writer.WriteTag(DataType.Array);
            writer.WriteLength(Items.Count);
            foreach (var item in Items)
                item.Serialize(writer);
        }

        public override void Deserialize(AXdrReader reader)
        {
            // Cleared before reading, so old items never mix with the new ones.
            Items.Clear();
            reader.ReadTag(DataType.Array);
            var count = reader.ReadLength();
            // Each element is a new T that reads its own tagged value, so every element is read as
            // the same type T.
            for (var i = 0; i < count; i++)
            {
                var item = new T();
                item.Deserialize(reader);
                Items.Add(item);
            }
        }
    }
}
