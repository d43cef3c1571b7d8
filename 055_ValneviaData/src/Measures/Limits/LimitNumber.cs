using Valnevia.Measures.Limits;

namespace Valnevia.Data.Measures.Limits
{
    /// <summary>
    /// Number of a limit: the signed LimitNumberEnum value (sign gives direction, magnitude severity).
    /// </summary>
    public readonly struct LimitNumber
    {
        public LimitNumber(LimitNumberEnum value)
        {
            Value = (sbyte)value;
        }

        public sbyte Value { get; }
    }
}
