// Stand-in for the DLMS/COSEM client library: enumerations used by the SPODES protocol (IEC 62056-5-3, -6-2).
namespace Gurux.DLMS.Enums
{
    /// <summary>A-XDR type tags (IEC 62056-6-2 "Data").</summary>
    public enum DataType : byte
    {
        None = 0, Array = 1, Structure = 2, Boolean = 3, BitString = 4, Int32 = 5, UInt32 = 6,
        OctetString = 9, String = 10, StringUTF8 = 12, Bcd = 13, Int8 = 15, Int16 = 16, UInt8 = 17,
        UInt16 = 18, CompactArray = 19, Int64 = 20, UInt64 = 21, Enum = 22, Float32 = 23, Float64 = 24,
        DateTime = 25, Date = 26, Time = 27
    }

    /// <summary>Authentication mechanism of the association.</summary>
    public enum Authentication { None = 0, Low = 1, High = 2, HighMD5 = 3, HighSHA1 = 4, HighGMAC = 5 }

    /// <summary>Security policy of ciphered APDUs.</summary>
    public enum Security : byte { None = 0, Authentication = 0x10, Encryption = 0x20, AuthenticationEncryption = 0x30 }

    /// <summary>xDLMS conformance block; each value is the bit's weight in the 24-bit string (bit 0 first).</summary>
    [Flags]
    public enum Conformance
    {
        None = 0,
        Action = 1 << 0, EventNotification = 1 << 1, SelectiveAccess = 1 << 2, Set = 1 << 3, Get = 1 << 4,
        ParameterizedAccess = 1 << 5, Access = 1 << 6, DataNotification = 1 << 7, InformationReport = 1 << 8,
        MultipleReferences = 1 << 9, BlockTransferWithAction = 1 << 10, BlockTransferWithSetOrWrite = 1 << 11,
        BlockTransferWithGetOrRead = 1 << 12, Attribute0SupportedWithGet = 1 << 13, PriorityMgmtSupported = 1 << 14,
        Attribute0SupportedWithSet = 1 << 15, UnconfirmedWrite = 1 << 18, Write = 1 << 19, Read = 1 << 20,
        GeneralBlockTransfer = 1 << 21, GeneralProtection = 1 << 22
    }

    /// <summary>Link (HDLC) and application (DLMS) association state.</summary>
    [Flags]
    public enum ConnectionState { None = 0, Hdlc = 1, Dlms = 2 }

    /// <summary>APDU tags.</summary>
    public enum Command : byte
    {
        None = 0, ConfirmedServiceError = 0x0E, Aarq = 0x60, Aare = 0x61, ReleaseRequest = 0x62, ReleaseResponse = 0x63,
        GetRequest = 0xC0, SetRequest = 0xC1, MethodRequest = 0xC3, GetResponse = 0xC4, SetResponse = 0xC5,
        MethodResponse = 0xC7, GloGetRequest = 0xC8, GloSetRequest = 0xC9, GloMethodRequest = 0xCB,
        GloGetResponse = 0xCC, GloSetResponse = 0xCD, GloMethodResponse = 0xCF, ExceptionResponse = 0xD8,
        Snrm = 0x93, Ua = 0x73, Disc = 0x53, DisconnectMode = 0x1F
    }

    /// <summary>What is still missing of a reply: more HDLC segments and/or more data blocks.</summary>
    [Flags]
    public enum RequestTypes { None = 0, DataBlock = 1, Frame = 2 }

    /// <summary>COSEM interface classes.</summary>
    public enum ObjectType
    {
        None = 0, Data = 1, Register = 3, ExtendedRegister = 4, DemandRegister = 5, ProfileGeneric = 7, Clock = 8,
        SpecialDaysTable = 11, AssociationLogicalName = 15, ImageTransfer = 18, ActivityCalendar = 20,
        RegisterMonitor = 21, SingleActionSchedule = 22, IecHdlcSetup = 23, PushSetup = 40, SecuritySetup = 64,
        DisconnectControl = 70
    }

    /// <summary>Clock status bits of a COSEM date-time.</summary>
    [Flags]
    public enum ClockStatus
    {
        Ok = 0, InvalidValue = 1, DoubtfulValue = 2, DifferentClockBase = 4, InvalidClockStatus = 8,
        DaylightSavingActive = 0x80, Skip = 0xFF
    }

    /// <summary>Special day-of-month values of a COSEM date (0xFE last day, 0xFD second last).</summary>
    [Flags]
    public enum DateTimeExtraInfo { None = 0, LastDay = 1, LastDay2 = 2 }

    /// <summary>Data-access-result codes (IEC 62056-5-3).</summary>
    public enum ErrorCode : short
    {
        Ok = 0, HardwareFault = 1, TemporaryFailure = 2, ReadWriteDenied = 3, UndefinedObject = 4,
        InconsistentClass = 9, UnavailableObject = 11, UnmatchedType = 12, AccessViolated = 13,
        DataBlockUnavailable = 14, LongGetOrReadAborted = 15, NoLongGetOrReadInProgress = 16,
        LongSetOrWriteAborted = 17, NoLongSetOrWriteInProgress = 18, DataBlockNumberInvalid = 19, OtherReason = 250
    }

    /// <summary>Exception-response service errors.</summary>
    public enum ExceptionServiceError { OperationNotPossible = 1, ServiceNotSupported = 2, OtherReason = 3, PduTooLong = 4, DecipheringError = 5, InvocationCounterError = 6 }
}

namespace Gurux.DLMS.Objects.Enums
{
    /// <summary>image_transfer_status of the Image transfer class (IC 18).</summary>
    public enum ImageTransferStatus
    {
        NotInitiated = 0, Initiated = 1, VerificationInitiated = 2, VerificationSuccessful = 3,
        VerificationFailed = 4, ActivationInitiated = 5, ActivationSuccessful = 6, ActivationFailed = 7
    }
}
