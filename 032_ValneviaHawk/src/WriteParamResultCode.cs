/*
 * Lists result codes for a parameter write as 16-bit signed values, so -1 shows as 0xFFFF; later
 * members add aliases and extra codes.
 */
namespace Valnevia.Hawk;
public enum WriteParamResultCode : short
{
    UnknownError = -1,       //0xFFFF
    Success,                 //0x0000
    Canceled,                //0x1
    UnknownByDriver,         //0x2
    WriteDenied,             //0x3
    UnknownByDevice,         //0x4
    DeviceFailure,           //0x5
    CommunicationError,      //0x6
    WrongValue,              //0x7
    SessionClosed,           //0x8
    /// <summary>
    /// Values 9 to 13 are left unnamed; the next two members follow on as 15 and 16.
    /// </summary>
    AccessDenied = 14,       //0x000E
    AnswerOrderFailed,       //0x000F
    CanceledByDevice,        //0x0010

    ScalerNotReaded = 100,
    UnmatchedType,
    /// <summary>
    /// Aliases share a value with an earlier member, so ToString on such a value may return either
    /// name.
    /// </summary>
    Ok = Success,
    IndicatorNetworkConnectionNotActivated = 20,
    InternalDeviceError = DeviceFailure,
    ProtocolObjectNotFoundOnDevice = UnknownByDevice,
    AccessViolated = AccessDenied,
    DataExchangeError = 21,
    ErrorConfidentialDataExchange = 22,
    UndefinedError = UnknownError,
    Timeout = 25,
    Failed = 26,
    NotExecuted = 27,
    NotSetBecauseWeekendOrHoliday = 23,
    CodeByAttribute = 30,
    InvalidRequest = WrongValue,
}
