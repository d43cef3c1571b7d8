/*
 * Wraps a ulong as an oscillogram identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct OscillogramId(ulong Id);
