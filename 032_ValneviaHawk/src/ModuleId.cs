/*
 * Wraps a ulong as a module identifier that compares by value.
 */
namespace Valnevia.Hawk;

public readonly record struct ModuleId(ulong Id);
