/*
 * Wraps a ulong parameter id that converts to ulong implicitly, but back only by an explicit cast.
 */
namespace Valnevia.Hawk;

public readonly record struct ParamId(ulong Id)
{
   public static implicit operator ulong(ParamId paramId) => paramId.Id;
   public static explicit operator ParamId(ulong Id) => new ParamId(Id);
}
