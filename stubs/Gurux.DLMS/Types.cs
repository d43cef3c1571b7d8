// Stand-in for the DLMS/COSEM client library: value types, replies, settings and errors.
using Gurux.DLMS.Enums;

namespace Gurux.DLMS
{
    /// <summary>A-XDR array.</summary>
    public class GXArray : List<object?> { }

    /// <summary>A-XDR structure.</summary>
    public class GXStructure : List<object?> { }

    /// <summary>A-XDR enum value.</summary>
    public sealed class GXEnum
    {
        public GXEnum(byte value) => Value = value;
        public byte Value { get; }
        public override string ToString() => Value.ToString();
    }

    /// <summary>A-XDR bit-string, bits as '0'/'1' characters, first bit first.</summary>
    public sealed class GXBitString
    {
        public GXBitString(string value) => Value = value;
        public string Value { get; }
        public override string ToString() => Value;
    }

    public class GXKeyValuePair<TKey, TValue>
    {
        public GXKeyValuePair(TKey key, TValue value) { Key = key; Value = value; }
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }

    /// <summary>
    /// COSEM date-time (12 bytes: year, month, day, weekday, hour, minute, second, hundredths,
    /// deviation, status). Wildcard fields take the current year / the matching day.
    /// </summary>
    public class GXDateTime
    {
        public GXDateTime() { }

        public GXDateTime(DateTimeOffset value) => Value = value;

        public GXDateTime(DateTime value) => Value = new DateTimeOffset(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), TimeSpan.Zero);

        public DateTimeOffset Value { get; set; }

        public ClockStatus Status { get; set; }

        public DateTimeExtraInfo Extra { get; set; }

        /// <summary>Deviation was "not specified" (0x8000): the value is local time of the device.</summary>
        public bool DeviationUnknown { get; set; }

        public override string ToString() => Value.ToString("yyyy-MM-dd HH:mm:ss zzz");
    }

    /// <summary>Reply being collected from one or more frames.</summary>
    public class GXReplyData
    {
        /// <summary>Raw A-XDR data of the reply value (or the whole AARE / the UA information field).</summary>
        public GXByteBuffer Data { get; } = new GXByteBuffer();
        public DataType DataType { get; set; }
        public object? Value { get; set; }
        public short Error { get; set; }
        public List<short>? Errors { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        public RequestTypes MoreData { get; set; }
        public bool IsMoreData => MoreData != RequestTypes.None;
        public int TotalCount { get; set; }
        public int Count { get; set; }
        public bool Peek { get; set; }
        public Command Command { get; set; }
        public Command CipheredCommand { get; set; }
        public int ReadPosition { get; set; }
        /// <summary>Number of the last data block received.</summary>
        public uint BlockNumber { get; set; }
        /// <summary>APDU gathered from HDLC segments.</summary>
        internal GXByteBuffer Segments { get; } = new GXByteBuffer();
        internal byte FrameControl { get; set; }

        public void Clear()
        {
            Data.Clear();
            Segments.Clear();
            DataType = DataType.None;
            Value = null;
            Error = 0;
            Errors = null;
            ErrorMessage = string.Empty;
            MoreData = RequestTypes.None;
            TotalCount = 0;
            Count = 0;
            Peek = false;
            Command = Command.None;
            CipheredCommand = Command.None;
            ReadPosition = 0;
            BlockNumber = 0;
        }
    }

    /// <summary>HDLC link parameters (information field lengths in bytes).</summary>
    public class GXHdlcSettings
    {
        public ushort MaxInfoTX { get; set; } = 128;
        public ushort MaxInfoRX { get; set; } = 128;
        public byte WindowSizeTX { get; set; } = 1;
        public byte WindowSizeRX { get; set; } = 1;
    }

    public class GXDLMSSettings
    {
        public int ClientAddress { get; set; } = 16;
        public int ServerAddress { get; set; } = 1;
        public byte ServerAddressSize { get; set; }
        public bool UseLogicalNameReferencing { get; set; } = true;
        public ushort MaxPduSize { get; set; } = 0xFFFF;
        public GXHdlcSettings Hdlc { get; } = new GXHdlcSettings();
        public byte[]? Password { get; set; }
        public Authentication Authentication { get; set; }
        /// <summary>Deviation of date-times counted as local minus UTC instead of the standard UTC minus local.</summary>
        public bool UseUtc2NormalTime { get; set; }
        /// <summary>Bit-string length is counted in bytes instead of bits.</summary>
        public bool BitStringLengthInBytes { get; set; }
        /// <summary>Method requests always carry the parameters field, with null-data when there is no argument.</summary>
        public bool InvalidActionService { get; set; }
        public Conformance ProposedConformance { get; set; } = Conformance.Get | Conformance.Set | Conformance.Action |
            Conformance.SelectiveAccess | Conformance.MultipleReferences | Conformance.BlockTransferWithGetOrRead |
            Conformance.BlockTransferWithSetOrWrite | Conformance.BlockTransferWithAction;
    }

    /// <summary>An error reported by the device or found in a frame.</summary>
    public class GXDLMSException : Exception
    {
        public GXDLMSException(string message) : base(message) { }
        public GXDLMSException(int errorCode, string message) : base(message) => ErrorCode = errorCode;
        public int ErrorCode { get; }
    }

    /// <summary>An exception-response APDU from the device.</summary>
    public class GXDLMSExceptionResponse : Exception
    {
        public GXDLMSExceptionResponse(byte stateError, ExceptionServiceError serviceError)
            : base($"Exception response: state error {stateError}, service error {serviceError}")
        {
            StateError = stateError;
            ExceptionServiceError = serviceError;
        }
        public byte StateError { get; }
        public ExceptionServiceError ExceptionServiceError { get; }
    }

    /// <summary>A ciphered APDU that could not be protected or checked.</summary>
    public class GXDLMSCipherException : Exception
    {
        public GXDLMSCipherException(string message) : base(message) { }
    }
}
