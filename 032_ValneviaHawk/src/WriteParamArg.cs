/*
 * Immutable record pairing a ParamId with a value of any type.
 */
namespace Valnevia.Hawk;

public sealed record WriteParamArg(ParamId ParamId, object Value);
