/*
 * Maps the channel-level ConnectionResult onto the CommunicationResult reported to callers, using
 * one extension method built on a switch expression.
 */
namespace Valnevia.Hawk;

public static class ConnectionResultExtensions
{
    /// <summary>
    /// Disconnected, Error, ConnectionError and any unlisted value all become ConnectionError, so
    /// callers cannot tell them apart. Garbage becomes WrongAnswerFormat.
    /// </summary>
    public static CommunicationResult ToCommunicationResult(this ConnectionResult channelResult) => channelResult switch
    {
        ConnectionResult.Success => CommunicationResult.Success,
        ConnectionResult.Canceled => CommunicationResult.Canceled,
        ConnectionResult.Disconnected => CommunicationResult.ConnectionError,
        ConnectionResult.NoAnswer => CommunicationResult.NoAnswer,
        ConnectionResult.Garbage => CommunicationResult.WrongAnswerFormat,
        ConnectionResult.Error => CommunicationResult.ConnectionError,
        ConnectionResult.ConnectionError => CommunicationResult.ConnectionError,
        ConnectionResult.Timeout => CommunicationResult.Timeout,
        _ => CommunicationResult.ConnectionError
    };
}
