/*
 * Remote control result codes that reuse the common numbering, so a value means the same error
 * across the result enums.
 */
namespace Valnevia.Hawk;

public enum RemoteControlResultCode : short
{
    UnknownError = -1,

    Success = 0,

    Canceled = (short)CommonResultCode.Canceled,

    UnknownByDevice = (short)CommonResultCode.UnknownByDevice,

    DeviceFailure = (short)CommonResultCode.DeviceFailure,

    CommunicationError = (short)CommonResultCode.CommunicationError,

    SessionClosed = (short)CommonResultCode.SessionClosed,

    AccessDenied = (short)CommonResultCode.AccessDenied,

    AnswerOrderFailed = (short)CommonResultCode.AnswerOrderFailed,

    /// <summary>
    /// Value 100 is the custom error code, whose message the consumers format themselves.
    /// </summary>
    OutputBlocked = HawkConsts.CustomCommandErrorCode,
}
