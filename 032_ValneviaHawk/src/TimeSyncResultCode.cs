/*
 * Time synchronization result codes. They hold the common values, two custom codes that reject a
 * shift that is too large or too small, and aliases that reuse existing numbers.
 */
namespace Valnevia.Hawk;

public enum TimeSyncResultCode : short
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
    /// Слишком большое расхождение времени с контроллером
    /// </summary>
    ShiftToBig = HawkConsts.CustomCommandErrorCode,

    /// <summary>
    /// Слишком маленькое расхождение времени с контроллером
    /// </summary>
    ShiftToSmall = HawkConsts.CustomCommandErrorCode + 1,
    Ok = Success,
    /// <summary>
    /// Codes 20 to 27 are not part of CommonResultCode and carry the same numbers as in
    /// SetTimeResultCode.
    /// </summary>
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
    NotSetMeterTimeNotCorrectionTime = 24,
    /// <summary>
    /// ShiftLimitExceeded resolves to ShiftToBig, which is 100. The next alias resolves to
    /// ShiftToSmall, which is 101. A comparison against either name gives the same result.
    /// </summary>
    ShiftLimitExceeded = ShiftToBig,
    ShiftLowLimitExceeded = ShiftToSmall,
}
