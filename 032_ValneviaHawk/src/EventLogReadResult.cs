namespace Valnevia.Hawk;

/// <summary>
///     Represents a result containing the event log information after querying.
/// </summary>
public sealed record EventLogReadResult : ResultBase, IEquatable<EventLogReadResult>
{
    /// <summary>
    /// Equality needs the same communication result, the same timestamp and the same type. It
    /// therefore never matches another event log result that holds equal values.
    /// </summary>
    private readonly DateTimeOffset _timestamp;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    public EventLogReadResult(CommunicationResult CommResult, DateTimeOffset Timestamp) : base(CommResult)
    {
        _timestamp = Timestamp;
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
    ///     Deconstructs the result into its components
    /// </summary>
    public void Deconstruct(out CommunicationResult CommResult, out DateTimeOffset Timestamp)
    {
        CommResult = this.CommResult;
        Timestamp = this.Timestamp;
    }
}
