/*
 * Wraps a ulong as an event log identifier, so it cannot be mixed up with other id types.
 */
namespace Valnevia.Hawk;

public readonly record struct EventLogId(ulong Id);
