/*
 * Wraps a ulong as a group identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct GroupId(ulong Id);
