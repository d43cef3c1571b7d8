/*
 * Holds the outcome of reading one parameter (value, timestamps, read code and communication code)
 * and converts outcome codes from one enum to another. A channel ConnectionResult becomes a
 * CommunicationResult, which then becomes a read, write, action or image-transfer code.
 * ToErrorResult fills in failure entries for parameters that got no reply.
 */
using Valnevia.Hawk.Drivers.Strings;
using Valnevia.Hawk.Protocols.Spodes;

namespace Valnevia.Hawk.Drivers.Spodes;

/// <summary>
/// Extends ReadParamResult with the time the value was taken and the outcome of the exchange that
/// fetched it.
/// </summary>
internal record ValueWithResult(SpodesParamId Id, object? Value, DateTimeOffset Timestamp, ReadParamResultCode ReadResult, CommunicationResult CommResult) : ReadParamResult(Id, Value, ReadResult);
/// <summary>
/// Adds SendTimestamp, the time the request was sent, next to the receive Timestamp.
/// </summary>
internal sealed record TimedValueWithResult(
    SpodesParamId Id,
    Object? Value,
    DateTimeOffset Timestamp,
    DateTimeOffset SendTimestamp,
    ReadParamResultCode ReadResult,
    CommunicationResult CommResult) : ValueWithResult(Id, Value, Timestamp, ReadResult, CommResult);

internal static class ResultExtensions
{
    /// <summary>
    /// A communication failure comes first and is returned as is. A read failure on a successful
    /// exchange becomes Failed. For example, Timeout with read Success gives Timeout, while Success
    /// with read Timeout gives Failed.
    /// </summary>
    public static CommunicationResult ToCommResult(this ValueWithResult result) =>
        result.CommResult == CommunicationResult.Success ? result.ReadResult == ReadParamResultCode.Success ? CommunicationResult.Success : CommunicationResult.Failed : result.CommResult;

    /// <summary>
    /// Makes one entry per id, in the same order, each with a null value and MinValue timestamps.
    /// An empty list gives an empty list.
    /// </summary>
    public static List<TimedValueWithResult> ToErrorResult(this List<SpodesParamId> paramIds, ReadParamResultCode readResult, CommunicationResult commResult) => new
        (
            paramIds.Select(pid => new TimedValueWithResult(pid, null, DateTimeOffset.MinValue, DateTimeOffset.MinValue, readResult, commResult))
        );

    /// <summary>
    /// ChannelAlreadyOpened means the channel is in use, so it maps to Busy. Any value not listed
    /// falls back to ConnectionError.
    /// </summary>
    public static CommunicationResult ToCommunicationResult(this ConnectionResult channelResult) => channelResult switch
    {
        ConnectionResult.Timeout => CommunicationResult.Timeout,
        ConnectionResult.Error or ConnectionResult.StreamError or ConnectionResult.ChannelError => CommunicationResult.ConnectionError,
        ConnectionResult.ChannelNotOpened => CommunicationResult.Failed,
        ConnectionResult.ChannelAlreadyOpened => CommunicationResult.Busy,
        ConnectionResult.Success => CommunicationResult.Success,
        _ => CommunicationResult.ConnectionError
    };

    /// <summary>
    /// Busy, ConnectionError and any other code not listed all become CommunicationError.
    /// </summary>
    public static ReadParamResultCode ToReadParamResultCode(this CommunicationResult communicationResult) => communicationResult switch
    {
        CommunicationResult.Success => ReadParamResultCode.Success,
        CommunicationResult.Timeout => ReadParamResultCode.Timeout,
        CommunicationResult.Failed => ReadParamResultCode.Failed
,
        _ => ReadParamResultCode.CommunicationError
    };

    public static WriteParamResultCode ToWriteParamResultCode(this CommunicationResult communicationResult) => communicationResult switch
    {
        CommunicationResult.Success => WriteParamResultCode.Success,
        CommunicationResult.Timeout => WriteParamResultCode.Timeout,
        CommunicationResult.Failed => WriteParamResultCode.Failed
,
        _ => WriteParamResultCode.CommunicationError
    };

    public static ActionResultCode ToActionResultCode(this CommunicationResult communicationResult) => communicationResult switch
    {
        CommunicationResult.Success => ActionResultCode.Success,
        CommunicationResult.Timeout => ActionResultCode.Timeout,
        CommunicationResult.Failed => ActionResultCode.Failed
,
        _ => ActionResultCode.CommunicationError
    };

    /// <summary>
    /// Follows the same mapping as the read, write and action converters above.
    /// </summary>
    public static ImageTransferResultCode ToImageTransferResultCode(this CommunicationResult communicationResult) => communicationResult switch
    {
        CommunicationResult.Success => ImageTransferResultCode.Success,
        CommunicationResult.Timeout => ImageTransferResultCode.Timeout,
        CommunicationResult.Failed => ImageTransferResultCode.Failed,
        _ => ImageTransferResultCode.CommunicationError
    };
}
