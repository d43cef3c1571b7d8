/*
 * Time-setting result codes: the common codes come first, followed by aliases and additional
 * numbers.
 */
namespace Valnevia.Hawk;

public enum SetTimeResultCode : short
{
    UnknownError = -1,

    Success = 0,

    Canceled = (short)CommonResultCode.Canceled,

    UnknownByDriver = (short)CommonResultCode.UnknownByDriver,

    UnknownByDevice = (short)CommonResultCode.UnknownByDevice,

    DeviceFailure = (short)CommonResultCode.DeviceFailure,

    CommunicationError = (short)CommonResultCode.CommunicationError,

    SessionClosed = (short)CommonResultCode.SessionClosed,

    AccessDenied = (short)CommonResultCode.AccessDenied,

    AnswerOrderFailed = (short)CommonResultCode.AnswerOrderFailed,
    /// <summary>
    /// Each alias shares its value with an earlier member, for example InternalDeviceError and
    /// DeviceFailure are both 5. Enum.ToString may return either name for such a value.
    /// </summary>
    Ok = Success,
    IndicatorNetworkConnectionNotActivated = 20,
    InternalDeviceError = DeviceFailure,
    ProtocolObjectNotFoundOnDevice = UnknownByDevice,
    AccessViolated = AccessDenied,
    /// <summary>
    /// Codes 20 to 27 are not part of CommonResultCode. They carry the same numbers as in
    /// TimeSyncResultCode, for example Timeout is 25 in both.
    /// </summary>
    DataExchangeError = 21,
    ErrorConfidentialDataExchange = 22,
    UndefinedError = UnknownError,
    Timeout = 25,
    Failed = 26,
    NotExecuted = 27,
    NotSetBecauseWeekendOrHoliday = 23,
}
