/*
 * Wraps a ulong as a queue identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct QueueId(ulong Id);
