namespace Valnevia.Hawk;

/// <summary>
///     Represents the result of an image transfer.
/// </summary>
public sealed record ImageTransferResult : ResultBase, IEquatable<ImageTransferResult>
{
    private readonly DateTimeOffset _timestamp;
    /// <summary>
    /// The transfer code is set independently of the communication result in the base. Equality
    /// compares both, along with the timestamp.
    /// </summary>
    private readonly ImageTransferResultCode _transferResult;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    public ImageTransferResult(
        CommunicationResult CommResult,
        DateTimeOffset Timestamp,
        ImageTransferResultCode TransferResult) : base(CommResult)
    {
        _timestamp = Timestamp;
        _transferResult = TransferResult;
    }

    /// <summary>
    ///     Timestamp of the time this information was requested
    /// </summary>
    public DateTimeOffset Timestamp
    {
        get => _timestamp;
        init => _timestamp = value;
    }

    /// <summary>
    ///     Transfer Result
    /// </summary>
    public ImageTransferResultCode TransferResult
    {
        get => _transferResult;
        init => _transferResult = value;
    }

    /// <summary>
    ///     Deconstructs the result into its components
    /// </summary>
    public void Deconstruct(out CommunicationResult CommResult, out DateTimeOffset Timestamp,
        out ImageTransferResultCode TransferResult)
    {
        // The order is CommResult, Timestamp, TransferResult, matching the constructor.
        CommResult = this.CommResult;
        Timestamp = this.Timestamp;
        TransferResult = this.TransferResult;
    }
}
