/*
 * Converts between plain values and Variant. Create picks the Variant tag and fills the value slot
 * named by a PropertyValueType, GetValue reads back the slot that matches the tag as a boxed
 * value, and TryGetValue adds a type check on top of GetValue. Integer kinds from sbyte to ushort
 * share IntValue and uint uses UintValue. Date-times are kept as OLE Automation dates in
 * DoubleValue and come back with UTC kind.
 */
using Valnevia.Data.Space;
using MireRio;

namespace MireRio.Manager.Connections.Model;

public static class VariantExtensions
{
    /// <summary>
    /// This is the upper clamp bound for stored dates in GetValue, since DateTime.FromOADate
    /// rejects values beyond it.
    /// </summary>
    private static readonly double _maxOADate = DateTime.MaxValue.ToOADate();

    public static Variant Create(this object value, PropertyValueType valueType)
    {
        var variant = new Variant();

        // A Guid always becomes its string form, whatever valueType says, because this check comes
        // before the switch.
        if (value is Guid)
        {
            var guid = (Guid)value;

            variant.Type = VariantValueType.String;
            variant.StringValue = guid.ToString();

            return variant;
        }

        switch (valueType)
        {
        case PropertyValueType.Bool:
            variant.Type = VariantValueType.Bool;
            // Null gives false. Convert.ChangeType parses strings such as "True" and throws
            // FormatException for text it cannot parse.
            variant.BoolValue = (value is not null) && (bool)Convert.ChangeType(value, TypeCode.Boolean);
            break;
        case PropertyValueType.SByte:
            variant.Type = VariantValueType.SByte;
            // The value is converted to the narrow type first and then widened into IntValue.
            // Out-of-range input throws OverflowException instead of wrapping, e.g. 300 as SByte.
            // Null gives 0.
            variant.IntValue = value is not null ? (sbyte)Convert.ChangeType(value, TypeCode.SByte) : 0;
            break;
        case PropertyValueType.Short:
            variant.Type = VariantValueType.Short;
            variant.IntValue = value is not null ? (short)Convert.ChangeType(value, TypeCode.Int16) : 0;
            break;
        case PropertyValueType.Int:
            variant.Type = VariantValueType.Int;
            variant.IntValue = value is not null ? (int)Convert.ChangeType(value, TypeCode.Int32) : 0;
            break;
        case PropertyValueType.Byte:
            variant.Type = VariantValueType.Byte;
            variant.IntValue = value is not null ? (byte)Convert.ChangeType(value, TypeCode.Byte) : 0;
            break;
        case PropertyValueType.UShort:
            variant.Type = VariantValueType.UShort;
            variant.IntValue = value is not null ? (ushort)Convert.ChangeType(value, TypeCode.UInt16) : 0;
            break;
        case PropertyValueType.UInt:
            variant.Type = VariantValueType.Uint;
            variant.UintValue = value is not null ? (uint)Convert.ChangeType(value, TypeCode.UInt32) : 0;
            break;
        case PropertyValueType.Float:
            variant.Type = VariantValueType.Float;
            variant.FloatValue = value is not null ? (float)Convert.ChangeType(value, TypeCode.Single) : 0;
            break;
        case PropertyValueType.Double:
            variant.Type = VariantValueType.Double;
            variant.DoubleValue = value is not null ? (double)Convert.ChangeType(value, TypeCode.Double) : 0;
            break;
        case PropertyValueType.DateTime:
            variant.Type = VariantValueType.DateTime;
            if (value is DateTime dt)
            {
                // The ticks are relabelled as UTC without conversion, so a Local DateTime keeps
                // its wall-clock time. A DateTimeOffset is converted to UTC first. Any other type,
                // including a date string, becomes 0.
                variant.DoubleValue = new DateTime(dt.Ticks, DateTimeKind.Utc).ToOADate();
            }
            else if (value is DateTimeOffset dto)
            {
                variant.DoubleValue = new DateTime(dto.UtcDateTime.Ticks, DateTimeKind.Utc).ToOADate();
            }
            else
            {
                variant.DoubleValue = 0;
            }
            break;
        case PropertyValueType.String:
            variant.Type = VariantValueType.String;
            // Non-string values become an empty string rather than their ToString text; ByteArray
            // below treats non-arrays the same way.
            variant.StringValue = value as string ?? string.Empty;
            break;
        case PropertyValueType.ByteArray:
            variant.Type = VariantValueType.Array;
            variant.ArrayValue = value as byte[] ?? Array.Empty<byte>();
            break;
        default:
            // Any PropertyValueType not listed throws, naming both the runtime type and the
            // requested kind.
            var typeName = value?.GetType()?.Name ?? string.Empty;

            throw new NotSupportedException($"Type={typeName}, PropertyValueType={valueType}");
        }

        return variant;
    }

    public static bool TryGetValue<T>(this Variant variant, out T? value)
    {
        // A None variant counts as null, so TryGetValue reports success with the default value for
        // an empty variant.
        object? variantValue = variant.Type == VariantValueType.None ? null : variant.GetValue();

        if (variantValue is null)
        {
            value = default;

            return true;
        }

        // Only an exact match of the boxed type succeeds. An Int variant asked for as long returns
        // false, because no numeric conversion is tried.
        if (variantValue is T)
        {
            value = (T)variantValue;
            return true;
        }
        else
        {
            value = default;

            return false;
        }
    }

    public static object GetValue(this Variant variant)
    {
        switch (variant.Type)
        {
        // None breaks out to the throw below; TryGetValue checks for None first and never calls
        // GetValue for it.
        case VariantValueType.None:
            break;
        case VariantValueType.Bool:
            return variant.BoolValue!.Value;
        case VariantValueType.Byte:
            // Casting back to the narrow type makes the boxed type match what Create was given, so
            // TryGetValue<byte> succeeds for a Byte variant.
            return (byte)variant.IntValue!.Value;
        case VariantValueType.SByte:
            return (sbyte)variant.IntValue!.Value;
        case VariantValueType.Short:
            return (short)variant.IntValue!.Value;
        case VariantValueType.Int:
            return variant.IntValue!.Value;
        case VariantValueType.UShort:
            return (ushort)variant.IntValue!.Value;
        case VariantValueType.Uint:
            return (uint)variant.UintValue!.Value;
        case VariantValueType.Float:
            return variant.FloatValue!.Value;
        case VariantValueType.Double:
            return variant.DoubleValue!.Value;
        case VariantValueType.String:
            return variant.StringValue!.Value;
        case VariantValueType.DateTime:
            var value = variant.DoubleValue!.Value;

            // Negative values are clamped to 0, the OLE Automation epoch, so earlier dates come
            // back as the epoch. Values above the maximum come back as DateTime.MaxValue's date.
            if (value < 0)
                value = 0;
            else if (value > _maxOADate)
                value = _maxOADate;

            return new DateTime(DateTime.FromOADate(value).Ticks, DateTimeKind.Utc);
        case VariantValueType.Array:
            return variant.ArrayValue!.Value;
        // Object has no reader here and ends in the NotSupportedException below.
        case VariantValueType.Object:
            break;
        }

        throw new NotSupportedException(variant.Type.ToString());
    }
}
