namespace Valnevia.Hawk;

/// <summary>
///     Message envelope for a type of result that communicates with an ASCII-coded device
/// </summary>
public sealed record SendAndReceiveResult : ReceiveResult, IEquatable<SendAndReceiveResult>
{
    /// <summary>
    /// The send time lives in this field, so the generated equality and hash include it with the
    /// base members. A with expression copies it, and the init accessor can replace it.
    /// </summary>
    private readonly DateTimeOffset _sendTimestamp;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    /// <param name="Result"><see cref="ConnectionResult" /> for the command dialog sent to the device</param>
    /// <param name="Reply">Raw response from the device</param>
    /// <param name="Timestamp">Timestamp the response was received</param>
    /// <param name="SendTimestamp">Timestamp the send occurred</param>
    public SendAndReceiveResult
    (ConnectionResult Result, 
        ReadOnlyMemory<byte> Reply, 
        DateTimeOffset Timestamp,
        DateTimeOffset SendTimestamp
    ) : base(Result, Reply, Timestamp)
    {
        _sendTimestamp = SendTimestamp;
    }

    /// <summary>
    /// Собирает результат из времени отправки и итога приёма драйвера.
    /// </summary>
    public SendAndReceiveResult(DateTimeOffset sendTimestamp, Extensions.DriverReceiveResult receiveResult)
        : this(receiveResult.ConnectionResult, ReadOnlyMemory<byte>.Empty, receiveResult.Timestamp, sendTimestamp)
    {
    }

    /// <summary>
    ///     Timestamp the send occurred
    /// </summary>
    public DateTimeOffset SendTimestamp
    {
        get => _sendTimestamp;
        init => _sendTimestamp = value;
    }

    /// <summary>
    ///     Deconstructs the result into its components
    /// </summary>
    public void Deconstruct(out ConnectionResult Result, out ReadOnlyMemory<byte> Reply, out DateTimeOffset Timestamp,
        out DateTimeOffset SendTimestamp)
    {
        // The order matches the constructor, so a positional deconstruction lines up with the
        // constructor's parameters.
        Result = this.Result;
        Reply = this.Reply;
        Timestamp = this.Timestamp;
        SendTimestamp = this.SendTimestamp;
    }
}
