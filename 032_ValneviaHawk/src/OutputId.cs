/*
 * Wraps a ulong as an output identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct OutputId(ulong Id);
