/*
 * Maps DLMS/COSEM structure values to and from A-XDR: relay schedule entries, capture object
 * definitions, network and modem settings, the schedule delete argument, and activity calendar
 * day, week and season profiles. Each structure class derives from DLMSStructure, declares its
 * element count in FieldCount, and writes and reads its elements in one fixed order in WriteFields
 * and ReadFields. The count and the order in both methods must stay in step with each other and
 * with the layout the meter uses. Nested octet, date and time values live in readonly or get-only
 * instances that are deserialized in place, while logical names are replaced by fresh instances on
 * read. CurrentTariff is the only class here built on DLMSData, and it handles its single value
 * itself.
 */
using System;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// Selector of the disconnector script table run by a relay schedule entry.
    /// </summary>
    public enum ScriptSelectorTypes : ushort
    {
        /// <summary>
        /// The numeric values are what goes on the wire as long-unsigned, so renumbering them
        /// changes what is written and how read values map back.
        /// </summary>
        Undefined = 0,
        ScriptTable1 = 1,
        ScriptTable2 = 2,
        ScriptTable3 = 3,
        ScriptTable4 = 4,
        ScriptTable5 = 5,
        ScriptTable6 = 6,
        ScriptTable7 = 7,
    }

    /// <summary>
    /// Entry of the relay schedule (class 10 "Schedule", attribute 2): index, enable, script logical
    /// name, script selector, switch time, validity window (minutes), week days mask, special day id,
    /// begin and end date. An entry without begin and end date runs every day.
    /// </summary>
    public class ScheduleTableEntry : DLMSStructure
    {
        /// <summary>
        /// Sets the seven low bits, matching the 7-bit length WriteFields gives the week-days bit
        /// string, so the default entry runs on every week day.
        /// </summary>
        public const byte AllWeekDays = 0x7F;

        /// <summary>
        /// These three are readonly and deserialized in place, so only their contents change on
        /// read; the public properties expose them as DateTime.
        /// </summary>
        private readonly OctetTime _switchTime = new OctetTime();
        private readonly OctetDate _beginDate = new OctetDate();
        private readonly OctetDate _endDate = new OctetDate();

        public ushort Number { get; set; }
        public bool Enable { get; set; }
        public LogicalName ScriptLogicalName { get; set; } = new LogicalName("0.0.10.0.106.255");
        public ScriptSelectorTypes ScriptSelector { get; set; }
        public ushort ValidityWindow { get; set; }
        public byte ExecWeekDays { get; set; } = AllWeekDays;
        /// <summary>
        /// Written with WriteLong, so the signed default -1 survives a write and read round trip
        /// unchanged.
        /// </summary>
        public short ExecSpecDays { get; set; } = -1;

        public DateTime SwitchTime
        {
            // The date part is always DateTime.MinValue's day; only the time of day carries
            // information, so a stored 14:30 reads back as MinValue plus 14:30.
            get => DateTime.MinValue.Add(_switchTime.AsTimeSpan);
            // Any date part of the assigned value is dropped; only TimeOfDay is kept.
            set => _switchTime.AsTimeSpan = value.TimeOfDay;
        }

        public DateTime BeginDate => ToDate(_beginDate);

        public DateTime EndDate => ToDate(_endDate);

        /// <summary>True when the entry has no begin and end date.</summary>
        public bool IsEveryDay
        {
            // Every-day mode is derived from the two dates, not stored, so setting either date
            // through SetYearlyPeriodicInterval turns it off.
            get => !_beginDate.IsSpecified && !_endDate.IsSpecified;
            set
            {
                // Assigning false does nothing; leaving every-day mode needs
                // SetYearlyPeriodicInterval with real dates.
                if (value)
                {
                    _beginDate.Clear();
                    _endDate.Clear();
                }
            }
        }

        /// <summary>
        /// Passing DateTime.MinValue for either bound clears that date, so
        /// SetYearlyPeriodicInterval(DateTime.MinValue, DateTime.MinValue) has the same effect as
        /// IsEveryDay = true.
        /// </summary>
        public void SetYearlyPeriodicInterval(DateTime begin, DateTime end)
        {
            SetDate(_beginDate, begin);
            SetDate(_endDate, end);
        }

        private static void SetDate(OctetDate date, DateTime value)
        {
            // DateTime.MinValue is the marker for no date; it pairs with ToDate, which returns
            // MinValue for an unspecified date, so a cleared date round-trips as MinValue.
            if (value == DateTime.MinValue)
                date.Clear();
            else
                date.Set(value.Date);
        }

        /// <summary>
        /// Only year, month and day of the stored date are used; the result has a zero time of day.
        /// </summary>
        private static DateTime ToDate(OctetDate date) =>
            date.IsSpecified ? new DateTime(date.Year, date.Month, date.DayOfMonth) : DateTime.MinValue;

        /// <summary>
        /// Must equal the number of elements WriteFields writes and ReadFields reads, which is ten.
        /// </summary>
        protected override int FieldCount => 10;

        /// <summary>
        /// Element order here is the wire order: index, enable, script name, selector, switch time,
        /// validity window, week days, special day, begin date, end date.
        /// </summary>
        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteLongUnsigned(Number);
            writer.WriteBoolean(Enable);
            ScriptLogicalName.Serialize(writer);
            writer.WriteLongUnsigned((ushort)ScriptSelector);
            _switchTime.Serialize(writer);
            writer.WriteLongUnsigned(ValidityWindow);
            // Only seven bits are written, so any eighth bit set in ExecWeekDays is not sent.
            writer.WriteBitString(ExecWeekDays, 7);
            writer.WriteLong(ExecSpecDays);
            writer.WriteOctetString(_beginDate.ToBytes());
            writer.WriteOctetString(_endDate.ToBytes());
        }

        protected override void ReadFields(AXdrReader reader)
        {
            Number = reader.ReadLongUnsigned();
            Enable = reader.ReadBoolean();
            // A new instance is assigned before deserializing, so a LogicalName object handed in
            // earlier by a caller is not altered by a read.
            ScriptLogicalName = new LogicalName();
            ScriptLogicalName.Deserialize(reader);
            // The cast does no range check; a value outside the declared members is kept as an
            // unnamed ScriptSelectorTypes value.
            ScriptSelector = (ScriptSelectorTypes)reader.ReadLongUnsigned();
            _switchTime.Deserialize(reader);
            ValidityWindow = reader.ReadLongUnsigned();
            // The bit length reported by the reader is discarded; the bits are narrowed to a byte.
            ExecWeekDays = (byte)reader.ReadBitString(out _);
            ExecSpecDays = reader.ReadLong();
            // Both dates go through ReadDate, so a date octet string of any length other than five
            // stops the read with a FormatException before FromBytes is called.
            _beginDate.FromBytes(ReadDate(reader), 0);
            _endDate.FromBytes(ReadDate(reader), 0);
        }

        private static byte[] ReadDate(AXdrReader reader)
        {
            var bytes = reader.ReadOctetString();
            // The check rejects short and long strings alike, including an empty octet string.
            if (bytes.Length != 5)
                throw new FormatException("A DLMS date has 5 bytes");
            return bytes;
        }
    }

    /// <summary>
    /// Capture object definition (profile and display lists): class id, logical name, attribute
    /// index, data index.
    /// </summary>
    public class CaptureObjectDefinition : DLMSStructure
    {
        /// <summary>
        /// Used when the object is filled by ReadFields; LogicalName then starts as an empty
        /// instance.
        /// </summary>
        public CaptureObjectDefinition()
        {
        }

        public CaptureObjectDefinition(ushort classId, LogicalName logicalName, sbyte attributeIndex, ushort dataIndex = 0)
        {
            CID = classId;
            // A null logical name is refused here because WriteFields calls Serialize on it.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
            AttributeIndex = attributeIndex;
            DataIndex = dataIndex;
        }

        public ushort CID { get; set; }
        public LogicalName LogicalName { get; set; } = new LogicalName();
        public sbyte AttributeIndex { get; set; }
        public ushort DataIndex { get; set; }

        /// <summary>
        /// Four elements in the order class id, logical name, attribute index, data index.
        /// </summary>
        protected override int FieldCount => 4;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteLongUnsigned(CID);
            LogicalName.Serialize(writer);
            // AttributeIndex is signed, so it is written with WriteInteger and read back with
            // ReadInteger to keep negative values.
            writer.WriteInteger(AttributeIndex);
            writer.WriteLongUnsigned(DataIndex);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            CID = reader.ReadLongUnsigned();
            LogicalName = new LogicalName();
            LogicalName.Deserialize(reader);
            AttributeIndex = reader.ReadInteger();
            DataIndex = reader.ReadLongUnsigned();
        }
    }

    /// <summary>
    /// Number of the current tariff as the meter reports it (any integer type).
    /// </summary>
    public class CurrentTariff : DLMSData
    {
        public int Number { get; set; }

        /// <summary>
        /// Only the low 8 bits of Number are written, so a value of 300 goes out as 44; keep Number
        /// within 0 to 255 for it to read back the same.
        /// </summary>
        public override void Serialize(AXdrWriter writer) => writer.WriteUnsigned((byte)Number);

        /// <summary>
        /// ReadNumber lets the meter send any integer type, while writing always uses the unsigned
        /// 8-bit form.
        /// </summary>
        public override void Deserialize(AXdrReader reader) => Number = (int)reader.ReadNumber();
    }

    /// <summary>
    /// Packed Ethernet settings (0.0.128.6.0.255): IP address, activity, net mask, default gateway,
    /// idle timeout and four ports.
    /// </summary>
    public class Ethernet : DLMSStructure
    {
        /// <summary>
        /// The three address strings start as 4-byte arrays and are get-only; ReadFields
        /// deserializes into the same instances, so references held by callers stay current.
        /// </summary>
        public OctetString IPAddress { get; } = new OctetString { Bytes = new byte[4] };
        public bool Activity { get; set; }
        public OctetString NetMask { get; } = new OctetString { Bytes = new byte[4] };
        public OctetString DefaultGateway { get; } = new OctetString { Bytes = new byte[4] };
        public ushort IdleTimeout { get; set; }
        public ushort Port1 { get; set; }
        public ushort Port2 { get; set; }
        public ushort Port3 { get; set; }
        public ushort Port4 { get; set; }

        /// <summary>
        /// Nine elements: IP address, activity, net mask, gateway, idle timeout and four ports, in
        /// that order on the wire.
        /// </summary>
        protected override int FieldCount => 9;

        protected override void WriteFields(AXdrWriter writer)
        {
            IPAddress.Serialize(writer);
            writer.WriteBoolean(Activity);
            NetMask.Serialize(writer);
            DefaultGateway.Serialize(writer);
            writer.WriteLongUnsigned(IdleTimeout);
            writer.WriteLongUnsigned(Port1);
            writer.WriteLongUnsigned(Port2);
            writer.WriteLongUnsigned(Port3);
            writer.WriteLongUnsigned(Port4);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            IPAddress.Deserialize(reader);
            Activity = reader.ReadBoolean();
            NetMask.Deserialize(reader);
            DefaultGateway.Deserialize(reader);
            IdleTimeout = reader.ReadLongUnsigned();
            Port1 = reader.ReadLongUnsigned();
            Port2 = reader.ReadLongUnsigned();
            Port3 = reader.ReadLongUnsigned();
            Port4 = reader.ReadLongUnsigned();
        }
    }

    /// <summary>
    /// Packed settings of a GSM client connection: IP address, TCP port, connect mode, phone number.
    /// </summary>
    public class GSMClient : DLMSStructure
    {
        /// <summary>
        /// Strings default to empty so WriteFields has a value to write when nothing has been
        /// assigned.
        /// </summary>
        public string IPAddress { get; set; } = string.Empty;
        public ushort TCPPort { get; set; }
        public byte ConnectMode { get; set; }
        public string PhoneNumber { get; set; } = string.Empty;

        /// <summary>
        /// Four elements in the order IP address, TCP port, connect mode, phone number.
        /// </summary>
        protected override int FieldCount => 4;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteVisibleString(IPAddress);
            writer.WriteLongUnsigned(TCPPort);
            writer.WriteUnsigned(ConnectMode);
            writer.WriteVisibleString(PhoneNumber);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            IPAddress = reader.ReadVisibleString();
            TCPPort = reader.ReadLongUnsigned();
            ConnectMode = reader.ReadUnsigned();
            PhoneNumber = reader.ReadVisibleString();
        }
    }

    /// <summary>
    /// Packed settings of the GSM server: TCP port, connect mode and three allowed phone numbers.
    /// </summary>
    public class GSMServer : DLMSStructure
    {
        public ushort TCPPort { get; set; }
        public byte ConnectMode { get; set; }
        public string PhoneNumber { get; set; } = string.Empty;
        public string PhoneNumber2 { get; set; } = string.Empty;
        public string PhoneNumber3 { get; set; } = string.Empty;

        /// <summary>
        /// Five elements: port, connect mode and the three phone numbers in order.
        /// </summary>
        protected override int FieldCount => 5;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteLongUnsigned(TCPPort);
            writer.WriteUnsigned(ConnectMode);
            writer.WriteVisibleString(PhoneNumber);
            writer.WriteVisibleString(PhoneNumber2);
            writer.WriteVisibleString(PhoneNumber3);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            TCPPort = reader.ReadLongUnsigned();
            ConnectMode = reader.ReadUnsigned();
            PhoneNumber = reader.ReadVisibleString();
            PhoneNumber2 = reader.ReadVisibleString();
            PhoneNumber3 = reader.ReadVisibleString();
        }
    }

    /// <summary>
    /// Packed settings of a SIM card: APN, user name, password.
    /// </summary>
    public class SIM : DLMSStructure
    {
        public string APN { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Three visible strings in the order APN, user name, password.
        /// </summary>
        protected override int FieldCount => 3;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteVisibleString(APN);
            writer.WriteVisibleString(UserName);
            writer.WriteVisibleString(Password);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            APN = reader.ReadVisibleString();
            UserName = reader.ReadVisibleString();
            Password = reader.ReadVisibleString();
        }
    }

    /// <summary>
    /// Packed PLC modem settings (0.0.128.0.0.255): mode, net size, net key, modem control, idle
    /// restart timeout in seconds.
    /// </summary>
    public class PLC : DLMSStructure
    {
        public byte Mode { get; set; }
        public ushort NetSize { get; set; }
        /// <summary>
        /// Get-only and starts empty; ReadFields fills this same instance in place.
        /// </summary>
        public OctetString Key { get; } = new OctetString();
        public byte ModemControl { get; set; }
        public ushort IdleRestartTimeout { get; set; }

        protected override int FieldCount => 5;

        protected override void WriteFields(AXdrWriter writer)
        {
            // Mode goes out as an enum element, unlike ModemControl, which is written as unsigned;
            // both hold a byte, but the wire types differ and must match what the meter expects.
            writer.WriteEnum(Mode);
            writer.WriteLongUnsigned(NetSize);
            Key.Serialize(writer);
            writer.WriteUnsigned(ModemControl);
            writer.WriteLongUnsigned(IdleRestartTimeout);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            Mode = reader.ReadEnum();
            NetSize = reader.ReadLongUnsigned();
            Key.Deserialize(reader);
            ModemControl = reader.ReadUnsigned();
            IdleRestartTimeout = reader.ReadLongUnsigned();
        }
    }

    /// <summary>
    /// Packed ZigBee modem settings (0.0.128.3.0.255): channel mask, net key, answer timeout,
    /// encryption key, work mode, enabled, encryption, amplification.
    /// </summary>
    public class ZigBee : DLMSStructure
    {
        /// <summary>
        /// The byte values are what WriteFields sends as an enum element.
        /// </summary>
        public enum Mode : byte
        {
            Coordinator = 0,
            Router = 1,
            EndDevice = 2,
        }

        public uint ChannelsMask { get; set; }
        public ushort NetKey { get; set; }
        public ushort AnswerTimeout { get; set; }
        public OctetString EncryptionKey { get; } = new OctetString();
        public Mode WorkMode { get; set; }
        public bool Enabled { get; set; }
        public bool Encryption { get; set; }
        public bool Amplification { get; set; }

        /// <summary>
        /// Eight elements: channel mask, net key, answer timeout, encryption key, work mode and
        /// three booleans.
        /// </summary>
        protected override int FieldCount => 8;

        protected override void WriteFields(AXdrWriter writer)
        {
            // The channel mask is a 32-bit value and uses the double-long-unsigned type.
            writer.WriteDoubleLongUnsigned(ChannelsMask);
            writer.WriteLongUnsigned(NetKey);
            writer.WriteLongUnsigned(AnswerTimeout);
            EncryptionKey.Serialize(writer);
            writer.WriteEnum((byte)WorkMode);
            writer.WriteBoolean(Enabled);
            writer.WriteBoolean(Encryption);
            writer.WriteBoolean(Amplification);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            ChannelsMask = reader.ReadDoubleLongUnsigned();
            NetKey = reader.ReadLongUnsigned();
            AnswerTimeout = reader.ReadLongUnsigned();
            EncryptionKey.Deserialize(reader);
            // The cast is unchecked, so a work mode byte outside 0 to 2 is kept as an unnamed Mode
            // value.
            WorkMode = (Mode)reader.ReadEnum();
            Enabled = reader.ReadBoolean();
            Encryption = reader.ReadBoolean();
            Amplification = reader.ReadBoolean();
        }
    }
}

namespace VELRENIA.Model.DLMS.Schedule
{
    /// <summary>
    /// Argument of the schedule's delete method: first and last entry index.
    /// </summary>
    public class DeleteMethodStruct : DLMSStructure
    {
        public ushort FirstIndex { get; set; }
        public ushort LastIndex { get; set; }

        /// <summary>
        /// Two long-unsigned indexes, first then last.
        /// </summary>
        protected override int FieldCount => 2;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteLongUnsigned(FirstIndex);
            writer.WriteLongUnsigned(LastIndex);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            FirstIndex = reader.ReadLongUnsigned();
            LastIndex = reader.ReadLongUnsigned();
        }
    }
}

namespace VELRENIA.Model.DLMS.ActivityCalendarClasses
{
    /// <summary>
    /// Day profile action: start time, script logical name, script selector (the tariff).
    /// </summary>
    public class DayProfileAction : DLMSStructure
    {
        public OctetTime StartTime { get; } = new OctetTime();
        public LogicalName ScriptLogicalName { get; set; } = new LogicalName("0.0.10.0.100.255");
        /// <summary>
        /// The selector picks the script in the table named by ScriptLogicalName, which here is the
        /// tariff to switch to.
        /// </summary>
        public ushort ScriptSelector { get; set; }

        /// <summary>
        /// Three elements: start time, script logical name, script selector.
        /// </summary>
        protected override int FieldCount => 3;

        protected override void WriteFields(AXdrWriter writer)
        {
            StartTime.Serialize(writer);
            ScriptLogicalName.Serialize(writer);
            writer.WriteLongUnsigned(ScriptSelector);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            StartTime.Deserialize(reader);
            // A new instance is assigned before reading, for the same reason as in
            // ScheduleTableEntry.
            ScriptLogicalName = new LogicalName();
            ScriptLogicalName.Deserialize(reader);
            ScriptSelector = reader.ReadLongUnsigned();
        }
    }

    /// <summary>
    /// Day profile: day id and its actions.
    /// </summary>
    public class DLMSDay : DLMSStructure
    {
        public byte DayId { get; set; }
        /// <summary>
        /// Get-only; ReadFields deserializes the array into this same instance.
        /// </summary>
        public DLMSArray<DayProfileAction> DaySchedule { get; } = new DLMSArray<DayProfileAction>();

        /// <summary>
        /// Two elements: the day id and the array of actions.
        /// </summary>
        protected override int FieldCount => 2;

        protected override void WriteFields(AXdrWriter writer)
        {
            writer.WriteUnsigned(DayId);
            DaySchedule.Serialize(writer);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            DayId = reader.ReadUnsigned();
            DaySchedule.Deserialize(reader);
        }
    }

    /// <summary>
    /// Week profile: name and the day id of each week day.
    /// </summary>
    public class DLMSWeek : DLMSStructure
    {
        public OctetString WeekName { get; } = new OctetString();
        public byte Monday { get; set; }
        public byte Tuesday { get; set; }
        public byte Wednesday { get; set; }
        public byte Thursday { get; set; }
        public byte Friday { get; set; }
        public byte Saturday { get; set; }
        public byte Sunday { get; set; }

        /// <summary>
        /// One name plus seven day ids, one per week day.
        /// </summary>
        protected override int FieldCount => 8;

        protected override void WriteFields(AXdrWriter writer)
        {
            WeekName.Serialize(writer);
            // The array fixes the wire order Monday through Sunday, which ReadFields reads back in
            // the same order.
            foreach (var day in new[] { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday })
                writer.WriteUnsigned(day);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            WeekName.Deserialize(reader);
            Monday = reader.ReadUnsigned();
            Tuesday = reader.ReadUnsigned();
            Wednesday = reader.ReadUnsigned();
            Thursday = reader.ReadUnsigned();
            Friday = reader.ReadUnsigned();
            Saturday = reader.ReadUnsigned();
            Sunday = reader.ReadUnsigned();
        }
    }

    /// <summary>
    /// Season profile: name, start (date-time) and week name.
    /// </summary>
    public class DLMSSeason : DLMSStructure
    {
        public OctetString SeasonProfileName { get; } = new OctetString();
        /// <summary>
        /// Season start is a full date-time, unlike the date-only and time-only values used in the
        /// schedule entry.
        /// </summary>
        public OctetDateTime SeasonStart { get; } = new OctetDateTime();
        public OctetString WeekName { get; } = new OctetString();

        /// <summary>
        /// Three elements: profile name, start, week name; the week name refers to a DLMSWeek by
        /// its WeekName.
        /// </summary>
        protected override int FieldCount => 3;

        protected override void WriteFields(AXdrWriter writer)
        {
            SeasonProfileName.Serialize(writer);
            SeasonStart.Serialize(writer);
            WeekName.Serialize(writer);
        }

        protected override void ReadFields(AXdrReader reader)
        {
            SeasonProfileName.Deserialize(reader);
            SeasonStart.Deserialize(reader);
            WeekName.Deserialize(reader);
        }
    }
}
