/*
 * Encode turns a property value into invariant-culture text plus a DbType tag, and Decode reads
 * the tag to choose the parser that restores a value from the text, so the two columns have to be
 * stored and read as a pair. Dates and times use the round-trip "O" format, which keeps their
 * offset or kind through Decode.
 */
using System;
using System.Data;
using System.Globalization;
using Valnevia.Data.Space;
using Valnevia.Services.Space;

namespace Valnevia.Space.Storage.DAL.Postgres
{
    /// <summary>
    /// Turns a property value into the text and value type kept in the "Value"/"ValueType" columns
    /// and back.
    /// </summary>
    internal static class ValueEncoder
    {
        public static (string encodedValue, DbType dbType) Encode(object value)
        {
            switch (value)
            {
                // Null is written as null text tagged Object, and Decode gives null for either.
                case null: return (null, DbType.Object);
                case DateTime dt: return (dt.ToString("O", CultureInfo.InvariantCulture), DbType.DateTime);
                case DateTimeOffset dto: return (dto.ToString("O", CultureInfo.InvariantCulture), DbType.DateTimeOffset);
                case Guid g: return (g.ToString(), DbType.Guid);
                // Enums are stored as their numeric value tagged Int64, so Decode returns a long,
                // not the enum: a member with value 3 becomes ("3", Int64) and comes back as 3L.
                case Enum e: return (Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture), DbType.Int64);
            }

            // For types with no TypeCode of their own, byte arrays are tagged Binary and anything
            // else String; their text comes from EncodedValue.
            var dbType = Type.GetTypeCode(value.GetType()) switch
            {
                TypeCode.Boolean => DbType.Boolean,
                TypeCode.SByte => DbType.SByte,
                TypeCode.Byte => DbType.Byte,
                TypeCode.Int16 => DbType.Int16,
                TypeCode.UInt16 => DbType.UInt16,
                TypeCode.Int32 => DbType.Int32,
                TypeCode.UInt32 => DbType.UInt32,
                TypeCode.Int64 => DbType.Int64,
                TypeCode.UInt64 => DbType.UInt64,
                TypeCode.Single => DbType.Single,
                TypeCode.Double => DbType.Double,
                TypeCode.Decimal => DbType.Decimal,
                TypeCode.String => DbType.String,
                _ => value is byte[] ? DbType.Binary : DbType.String
            };
            return (value.EncodedValue(), dbType);
        }

        public static object Decode(string value, DbType dbType)
        {
            if (value == null)
                return null;

            // Int64 and UInt64 are parsed directly, the other numeric tags and Binary go through
            // DecodeValue with the matching PropertyValueType (Decimal as Currency), and String or
            // any unlisted tag returns the text unchanged.
            return dbType switch
            {
                DbType.Object => null,
                DbType.DateTime => DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                DbType.DateTimeOffset => DateTimeOffset.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                DbType.Guid => Guid.Parse(value),
                DbType.Int64 => long.Parse(value, CultureInfo.InvariantCulture),
                DbType.UInt64 => ulong.Parse(value, CultureInfo.InvariantCulture),
                DbType.Binary => value.DecodeValue(PropertyValueType.Array),
                DbType.Boolean => value.DecodeValue(PropertyValueType.Bool),
                DbType.SByte => value.DecodeValue(PropertyValueType.I1),
                DbType.Byte => value.DecodeValue(PropertyValueType.UI1),
                DbType.Int16 => value.DecodeValue(PropertyValueType.I2),
                DbType.UInt16 => value.DecodeValue(PropertyValueType.UI2),
                DbType.Int32 => value.DecodeValue(PropertyValueType.I4),
                DbType.UInt32 => value.DecodeValue(PropertyValueType.UI4),
                DbType.Single => value.DecodeValue(PropertyValueType.R4),
                DbType.Double => value.DecodeValue(PropertyValueType.R8),
                DbType.Decimal => value.DecodeValue(PropertyValueType.Currency),
                _ => value
            };
        }
    }
}
