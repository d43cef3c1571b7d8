/*
 * Holds just a timestamp, and passes the communication result to the base record.
 */
namespace Valnevia.Hawk;

public sealed record OscillogramRunResult(
    CommunicationResult CommResult,
    DateTimeOffset Timestamp
) : ResultBase(CommResult);
