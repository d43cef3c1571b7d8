/*
 * Wraps a ulong as a network identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct NetworkId(ulong Id);
