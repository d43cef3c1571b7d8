namespace Valnevia.Hawk;

/// <summary>
///     Represents the result of clearing the event log.
/// </summary>
public sealed record EventLogClearResult : ResultBase, IEquatable<EventLogClearResult>
{
    /// <summary>
    /// The generated equality also checks the runtime type. This result therefore never equals an
    /// EventLogInfoReadResult, even when both hold the same communication result and timestamp.
    /// </summary>
    private readonly DateTimeOffset _timestamp;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    public EventLogClearResult(CommunicationResult CommResult, DateTimeOffset Timestamp) : base(CommResult)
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


/// <summary>
///     Represents a result containing the event log information after querying.
/// </summary>
public sealed record EventLogInfoReadResult : ResultBase, IEquatable<EventLogInfoReadResult>
{
    /// <summary>
    /// This has the same members as EventLogClearResult. Only the type separates a log query from a
    /// clear, so match on the type rather than the members.
    /// </summary>
    private readonly DateTimeOffset _timestamp;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    public EventLogInfoReadResult(CommunicationResult CommResult, DateTimeOffset Timestamp) : base(CommResult)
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
