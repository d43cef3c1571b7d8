/*
 * Extension helpers for property definitions in the space dictionary. They test tags, access
 * rights and enum links, map values to and from an enum's OPC values and descriptions, and pull
 * MinLength, MaxLength and RegExpr entries out of a definition's ConstraintSet string. The value
 * helpers turn raw input into the CLR type that a definition's ValueType calls for. NormalizeValue
 * accepts typed objects or strings and hands byte-array text to DecodeValue, DecodeValue works
 * only from strings, and EncodedValue writes values back as invariant-culture text with byte
 * arrays as space-separated hex pairs. Empty or unparsable dates fall back to
 * DateTime.FromOADate(0).
 */
using Valnevia.Data.DateTimes;
using Valnevia.Data.Space;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valnevia.Services.Space
{
    /// <summary>
    /// Every member is a static or extension helper, and the only shared state is the read-only
    /// date formats and the prebuilt constraint patterns below.
    /// </summary>
    public static class PropertyDefinitionExtensions
    {
        /// <summary>
        /// Tried in order by exact parsing, before or after the culture-dependent parse; "FFF"
        /// allows the fractional seconds to be left out.
        /// </summary>
        public static readonly string[] DateFormats = new string[] { "yyyy-MM-dd HH:mm:ss.FFF", "MM/dd/yyyy HH:mm:ss.FFF" };

        #region Constraint

        /// <summary>
        /// Either a RegExpr(...) followed by a comma and another constraint call, captured in group
        /// 1, or a RegExpr(...) on its own, captured in group 3. Because ".+?" in group 1 is lazy,
        /// "RegExpr(a),MaxLength(5)" gives group 1 "RegExpr(a)" as the shortest match the
        /// lookahead accepts.
        /// </summary>
        private const string RegExprPattern = @"(RegExpr\(.+?\))(?=(\,.+\(.*\))).*|(RegExpr\(.+\))";
        /// <summary>
        /// Has the same shape as RegExprPattern, applied to MinLength. For
        /// "RegExpr(a),MinLength(2)" the first alternative fails because nothing follows, so the
        /// greedy second alternative puts "MinLength(2)" in group 3.
        /// </summary>
        private const string MinLengthPattern = @"(MinLength\(.+?\))(?=(\,.+\(.*\))).*|(MinLength\(.+\))";
        /// <summary>
        /// Has the same two alternatives for MaxLength, so the call is found whether it stands
        /// first, in the middle or last in ConstraintSet.
        /// </summary>
        private const string MaxLengthPattern = @"(MaxLength\(.+?\))(?=(\,.+\(.*\))).*|(MaxLength\(.+\))";
        /// <summary>
        /// Each pattern is built once and shared, and Regex instances support concurrent Match
        /// calls.
        /// </summary>
        private static readonly Regex RegExpr = new(RegExprPattern);
        private static readonly Regex MinLengthRegExpr = new(MinLengthPattern);
        private static readonly Regex MaxLengthRegExpr = new(MaxLengthPattern);

        #endregion Constraint

        /// <summary>
        /// Searches only PropertiesStatic and returns the first property with the type, or null.
        /// GetProperty in ObjectDefinitionExtentions checks Properties before this list.
        /// </summary>
        public static IPropertyDefinition? PropertyStaticByType(this IObjectDefinition @object, PropertyType propType) 
            => @object.PropertiesStatic.FirstOrDefault(property => property.Type == propType);

        /// <summary>
        /// ObjectNumber and GUID are the only property types refused; every other PropertyType may
        /// be assigned.
        /// </summary>
        public static bool AllowSetPropertyValue(this PropertyType type)
            => type != PropertyType.ObjectNumber && type != PropertyType.GUID;

        public static bool AllowSetPropertyValue(this IPropertyDefinition def)
            => AllowSetPropertyValue(def.Type);

        /// <summary>
        /// Copying also requires that the definition carry neither of the two tags checked here.
        /// Setting alone is decided by type only.
        /// </summary>
        public static bool AllowSetAndCopyPropertyValue(this IPropertyDefinition def)
            => AllowSetPropertyValue(def.Type) && !def.CheckTag(Valnevia.Data.TagID.DenyPropertyCopy) && !def.CheckTag(Valnevia.Data.TagID.PhoenixCalculatedAdrIEC);

        public static bool IsHistorical(this IPropertyDefinition definition)
            => definition.CheckTag(Valnevia.Data.TagID.Historical);

        /// <summary>
        /// True if any tag has the given ID, so an empty Tags list gives false.
        /// </summary>
        public static bool CheckTag(this IPropertyDefinition def, Valnevia.Data.TagID tagid)
            => def.Tags.Any(tag => tag.ID == tagid);

        /// <summary>
        /// Both write-only and read-write rights count as writeable; every other AccessRight does
        /// not.
        /// </summary>
        public static bool IsWriteableValue(this IPropertyDefinition def)
            => def.AccessRight == Data.AccessRight.ReadWrite || def.AccessRight == Data.AccessRight.Write;

        /// <summary>
        /// A null definition gives false, and definitions in either bit-mask grid category give
        /// false even when LinkedWithEnum holds.
        /// </summary>
        public static bool IsOPCEnumValue(this IPropertyDefinition? deff)
            => deff is not null && deff.ValueCategory != PropertyValueCategory.GridBitMask && deff.ValueCategory != PropertyValueCategory.GridStrBitMask && LinkedWithEnum(deff);

        /// <summary>
        /// Returns the Value of the first enum entry whose OPCValue matches, or null when none
        /// does. It does not test LinkedWithEnum, so ValueEnum must not be null here.
        /// </summary>
        public static object? OpcEnumValueToValue(this IPropertyDefinition propertyDefinition, int opcEnumValue) =>
         propertyDefinition.ValueEnum.Values.FirstOrDefault(ev => ev.OPCValue == opcEnumValue)?.Value;

        /// <summary>
        /// An enum counts as linked only when it exists, its ID is neither 0 nor 64, and it has at
        /// least one value. IsOPCEnumValue, GetOPCEnumValue and GetValueDescription all depend on
        /// this test.
        /// </summary>
        public static bool LinkedWithEnum(this IPropertyDefinition propertyDef) =>
            propertyDef.ValueEnum != null
            && propertyDef.ValueEnum.ID != 0 && propertyDef.ValueEnum.ID != 64
            && propertyDef.ValueEnum.Values.Count > 0;


        /// <summary>
        /// Finds the OPC value of the enum entry that matches the definition's default value,
        /// comparing text. Each entry's Value is passed through Utils.GetTypedValue for the
        /// ValueType, and its ToString is compared with the default's ToString. Returns -1 when no
        /// enum is linked or no entry matches.
        /// </summary>
        public static int GetOPCEnumValue(this IPropertyDefinition propertyDef)
        {
            if (!LinkedWithEnum(propertyDef))
            {
                return -1;
            }

            // A null or DBNull default becomes the empty string, so it can match only an entry
            // whose converted value prints as empty.
            var defVal = propertyDef.DefaultValue == null || propertyDef.DefaultValue == DBNull.Value
                ? string.Empty
                : propertyDef.DefaultValue.ToString();

            foreach (var value in propertyDef.ValueEnum.Values)
            {
                // This is an ordinal, case-sensitive string comparison, and the first matching
                // entry in list order wins when values repeat.
                if (Utils.GetTypedValue(value.Value, propertyDef.ValueType).ToString().Equals(defVal))
                {
                    return value.OPCValue;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the enum description for a value, or the value's own text (empty for null) when
        /// no enum is linked or no entry matches.
        /// </summary>
        public static string GetValueDescription(this IPropertyDefinition property, object value)
        {
            if (!LinkedWithEnum(property))
            {
                return value != null ? value.ToString() : string.Empty;
            }

            foreach (var enumValue in property.ValueEnum.Values)
            {
                // Uses object Equals on the converted entry value, so an argument boxed as a
                // different CLR type than the converted value never matches, even when the numbers
                // agree.
                if (Utils.GetTypedValue(enumValue.Value, property.ValueType).Equals(value))
                {
                    return enumValue.ValueDescription;
                }
            }

            return value != null ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// Writes a value as invariant-culture text, and null stays null. Byte arrays become
        /// uppercase hex pairs separated by spaces, so {0x0A, 0xFF} gives "0A FF", which
        /// DecodeValue reads back.
        /// </summary>
        public static string? EncodedValue(this object value)
        {
            if (value == null)
                return null;

            if (value is byte[])
                return BitConverter.ToString(value as byte[]).Replace("-", " ");

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Decides the format from the definition: the Array value type is written as hex pairs
        /// like the overload above, enums as integers, and everything else as invariant text.
        /// </summary>
        public static string? EncodedValue(this IPropertyDefinition definition, object value)
        {
            if (value == null)
                return null;

            if (definition.ValueType == PropertyValueType.Array)
                return BitConverter.ToString(value as byte[]).Replace("-", " ");

            // Convert.ToInt64 writes an enum as its numeric value, so a member with value 5 gives
            // "5" rather than its name, and DecodeValue can read it back into an integer type.
            if (value is Enum)
                return Convert.ToInt64(value).ToString();

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the Specification of the first entry whose Protocol equals the given name. A
        /// protocol with no entry gives an empty string, not null.
        /// </summary>
        public static string ProtocolSpecification(this IPropertyDefinition property, string protocol)
        {
            var protoSpec = property.ProtocolSpecifications.FirstOrDefault(p => p.Protocol.Equals(protocol));
            return protoSpec != null ? protoSpec.Specification : string.Empty;
        }


        /// <summary>
        /// Compares stored values. The same reference or two nulls are equal, and one null is not.
        /// Differing runtime types are never equal, so a boxed int 1 and a boxed long 1 differ.
        /// Byte arrays compare element by element, and everything else uses Equals.
        /// </summary>
        public static bool ValueEquals(this object? left, object? right)
        {
            // Covers the both-null and same-instance cases, including one array compared with
            // itself.
            if (left == right) return true;

            if (left == null || right == null) return false;

            if (!left.GetType().Equals(right.GetType())) return false;

            if (left is byte[])
            {
                var array = left as byte[];
                if (!(left is byte[])) return false;

                return array.SequenceEqual(right as byte[]);
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Converts input from any source to the CLR type the definition expects. Bool and Array
        /// are handled first for every input. Other strings are parsed per ValueType, while typed
        /// dates are adjusted by ValueCategory and other typed values go through
        /// Convert.ChangeType. With tryCurCulture, R4 and R8 text is tried in the current culture
        /// before invariant parsing.
        /// </summary>
        public static object? NormalizeValue(this object value, IPropertyDefinition definition, bool tryCurCulture = false)
        {
            if (value == null) return null;

            switch (definition.ValueType)
            {
                case PropertyValueType.Bool:
                    // bool.TryParse accepts "true" or "false" in any case. Other text is read as
                    // an integer that is true when non-zero, so "1" gives true, "0" gives false
                    // and whitespace gives false; non-numeric text makes Convert.ToInt64 throw
                    // FormatException.
                    if (value is string)
                    {
                        if (bool.TryParse(value.ToString(), out var bres))
                        {
                            return bres;
                        }
                        else
                        {
                            return !string.IsNullOrWhiteSpace(value.ToString()) && Convert.ToInt64(value) != 0;
                        }
                    }
                    // Non-string inputs are converted to TypeOfValue by Convert.ChangeType.
                    return Convert.ChangeType(value, definition.TypeOfValue);

                case PropertyValueType.Array:
                    // Byte arrays pass through unchanged and any other value is treated as hex
                    // text. A non-string, non-array value becomes null through the as-cast, so
                    // DecodeValue returns null for it.
                    if (value is byte[])
                        return value;
                    return DecodeValue(value as string, definition.ValueType);

                default:
                    break;
            }

            // Strings are parsed according to ValueType. Empty or whitespace text gives that
            // type's zero rather than throwing, and a ValueType with no case here gives null.
            if (value is string)
            {
                string stringValue = value as string;

                switch (definition.ValueType)
                {
                    // Integer types are parsed in the current culture and throw on non-numeric or
                    // out-of-range text, such as "300" for I1.
                    case PropertyValueType.I1: return string.IsNullOrWhiteSpace(stringValue) ? (sbyte)0 : Convert.ToSByte(stringValue);
                    case PropertyValueType.I2: return string.IsNullOrWhiteSpace(stringValue) ? (short)0 : Convert.ToInt16(stringValue);
                    case PropertyValueType.I4: return string.IsNullOrWhiteSpace(stringValue) ? 0 : Convert.ToInt32(stringValue);
                    // With tryCurCulture the current culture is tried first, so "1,5" reads as 1.5
                    // under a comma-decimal culture. If that fails, or the flag is off, invariant
                    // parsing is used and throws on invalid text.
                    case PropertyValueType.R4: return string.IsNullOrWhiteSpace(stringValue) ? 0 : (tryCurCulture && float.TryParse(stringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out var vval) ? vval : Convert.ToSingle(stringValue, CultureInfo.InvariantCulture));
                    case PropertyValueType.R8: return string.IsNullOrWhiteSpace(stringValue) ? 0 : ((tryCurCulture && double.TryParse(stringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out var rval)) ? rval : Convert.ToDouble(stringValue, CultureInfo.InvariantCulture));
                    case PropertyValueType.String: return stringValue;
                    case PropertyValueType.UI1: return string.IsNullOrWhiteSpace(stringValue) ? (byte)0 : Convert.ToByte(stringValue);
                    case PropertyValueType.UI2: return string.IsNullOrWhiteSpace(stringValue) ? (ushort)0 : Convert.ToUInt16(stringValue);
                    case PropertyValueType.UI4: return string.IsNullOrWhiteSpace(stringValue) ? 0u : Convert.ToUInt32(stringValue);
                    // Empty text and "0" map to DateTime.FromOADate(0), which is also the result
                    // for text that no parse accepts.
                    case PropertyValueType.Date:
                        {
                            if (string.IsNullOrWhiteSpace(stringValue))
                            {
                                return DateTime.FromOADate(0);
                            }
                            else if (stringValue == "0")
                            {
                                return DateTime.FromOADate(0);
                            }

                            // The culture-dependent parse runs before the exact invariant formats
                            // here, while DecodeValue tries them the other way round. Text that
                            // both can read, such as a day-month-ambiguous date, may therefore
                            // give different dates in the two methods.
                            if (DateTime.TryParse(stringValue, out var dtvalue))
                            {
                                // For the Time category the date part is dropped and the time of
                                // day is added to the zero date, so a parsed 14:30 on any day
                                // gives the zero date plus 14:30.
                                if (definition.ValueCategory == PropertyValueCategory.Time)
                                {
                                    return DateTime.FromOADate(0) + dtvalue.TimeOfDay;
                                }
                                else
                                {
                                    return dtvalue;
                                }
                            }
                            else if (DateTime.TryParseExact(stringValue, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out var odtvalue))
                            {
                                if (definition.ValueCategory == PropertyValueCategory.Time)
                                {
                                    return DateTime.FromOADate(0) + odtvalue.TimeOfDay;
                                }
                                else
                                {
                                    return odtvalue;
                                }
                            }
                            else
                            {
                                // Text that neither parse accepts gives the zero date instead of
                                // throwing.
                                return DateTime.FromOADate(0);
                            }
                        }
                    case PropertyValueType.Currency: return string.IsNullOrWhiteSpace(stringValue) ? 0 : Convert.ToDecimal(stringValue, CultureInfo.InvariantCulture);
                    default: return null;
                }
            }

            // Typed dates: DateTime and DateTimeOffset are adjusted by ValueCategory, and any
            // other value is read as an OLE Automation day count. For example, 1.5 gives noon on
            // the day after the zero date.
            if (definition.ValueType == PropertyValueType.Date)
            {
                if (value is DateTime dtv)
                {
                    // The category, not the incoming Kind, decides whether AsUtc or AsUnspecified
                    // is applied.
                    if (definition.ValueCategory == PropertyValueCategory.DateTimeUtc)
                    {
                        return dtv.AsUtc();
                    }

                    if (definition.ValueCategory == PropertyValueCategory.Time)
                    {
                        return DateTime.FromOADate(0) + dtv.TimeOfDay;
                    }

                    return dtv.AsUnspecified();
                }

                if (value is DateTimeOffset dtvoffset)
                {
                    if (definition.ValueCategory == PropertyValueCategory.DateTimeUtc)
                    {
                        // UtcDateTime applies the offset, so 10:00 at +02:00 becomes 08:00. The
                        // other branches keep the clock time and drop the offset.
                        return dtvoffset.UtcDateTime;
                    }

                    if (definition.ValueCategory == PropertyValueCategory.Time)
                    {
                        return DateTime.FromOADate(0) + dtvoffset.TimeOfDay;
                    }

                    return dtvoffset.DateTime.AsUnspecified();
                }

                return DateTime.FromOADate(Convert.ToDouble(value));
            }

            // Convert.ChangeType cannot turn a Guid into a string because Guid does not implement
            // IConvertible, so ToString is used for String properties.
            if (value is Guid && definition.ValueType == PropertyValueType.String)
            {
                return value.ToString();
            }

            // Convert.ChangeType throws when the value cannot be converted, for example
            // OverflowException for 300 into a byte type.
            return Convert.ChangeType(value, definition.TypeOfValue);
        }

        /// <summary>
        /// Only the eight integer and floating-point types count as numeric; Currency, Bool and
        /// Date do not.
        /// </summary>
        public static bool IsNumberic(this IPropertyDefinition propertyDefinition) => propertyDefinition.ValueType switch
        {
            PropertyValueType.R4 or PropertyValueType.R8 or PropertyValueType.UI1 or PropertyValueType.UI2 or PropertyValueType.UI4 or PropertyValueType.I1 or PropertyValueType.I2 or PropertyValueType.I4 => true,
            _ => false
        };

        /// <summary>
        /// Returns the text inside RegExpr(...) in ConstraintSet, or an empty string when there is
        /// none. For "RegExpr(^a+$),MaxLength(5)" group 1 is "RegExpr(^a+$)", and cutting the
        /// prefix and closing bracket leaves "^a+$".
        /// </summary>
        public static string RegularExpression(this IPropertyDefinition propertyDefinition)
        {
            if (string.IsNullOrEmpty(propertyDefinition.ConstraintSet))
            {
                return string.Empty;
            }

            Match m = RegExpr.Match(propertyDefinition.ConstraintSet);
            if (!m.Success)
            {
                return string.Empty;
            }

            // Group 1 is empty when the second alternative matched, and group 3 then holds the
            // call.
            string res = m.Groups[1].Value;

            if (string.IsNullOrEmpty(res))
            {
                res = m.Groups[3].Value;
            }

            // Both alternatives begin exactly at "RegExpr(" and end at ")", so removing those
            // fixed lengths leaves only the argument.
            res = res.Remove(0, "RegExpr(".Length);
            res = res.Substring(0, res.Length - ")".Length);

            return res;
        }

        /// <summary>
        /// Reads the integer in MinLength(...) the same way RegularExpression reads its pattern.
        /// Gives 0 when ConstraintSet is empty or has no MinLength, and Convert.ToInt32 throws for
        /// non-integer content such as MinLength(x).
        /// </summary>
        public static int MinLength(this IPropertyDefinition propertyDefinition)
        {
            if (string.IsNullOrEmpty(propertyDefinition.ConstraintSet))
            {
                return 0;
            }

            Match m = MinLengthRegExpr.Match(propertyDefinition.ConstraintSet);
            if (!m.Success)
            {
                return 0;
            }

            string res = m.Groups[1].Value;

            if (string.IsNullOrEmpty(res))
            {
                res = m.Groups[3].Value;
            }

            res = res.Remove(0, "MinLength(".Length);
            res = res.Substring(0, res.Length - ")".Length);

            return Convert.ToInt32(res);
        }

        /// <summary>
        /// Works like MinLength, but an absent constraint gives int.MaxValue, so an unconstrained
        /// property passes any plain length comparison.
        /// </summary>
        public static int MaxLength(this IPropertyDefinition propertyDefinition)
        {
            if (string.IsNullOrEmpty(propertyDefinition.ConstraintSet))
            {
                return int.MaxValue;
            }

            Match m = MaxLengthRegExpr.Match(propertyDefinition.ConstraintSet);
            if (!m.Success)
            {
                return int.MaxValue;
            }

            string res = m.Groups[1].Value;

            if (string.IsNullOrEmpty(res))
            {
                res = m.Groups[3].Value;
            }

            res = res.Remove(0, "MaxLength(".Length);
            res = res.Substring(0, res.Length - ")".Length);

            return Convert.ToInt32(res);
        }

        /// <summary>
        /// A definition counts as static by its BaseID alone, through IsStaticDefinitionId.
        /// </summary>
        public static bool IsStaticDefinition(this IPropertyDefinition Def)
            => IsStaticDefinitionId(Def.BaseID);

        /// <summary>
        /// Gives an Unspecified DateTime the UTC kind with the same ticks, so the clock value is
        /// kept and only the Kind changes. UTC and Local values and all non-dates are returned
        /// unchanged.
        /// </summary>
        public static object NormalizeDicValue(object? defaultValue)
        {
            if (defaultValue is DateTime defaultDtValue)
            {
                if (defaultDtValue.Kind == DateTimeKind.Unspecified)
                {
                    return new DateTime(defaultDtValue.Ticks, DateTimeKind.Utc);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Parses stored text into the CLR type for a ValueType, reading what EncodedValue writes.
        /// Null text and unlisted types give null, and empty or whitespace text gives the type's
        /// default rather than throwing.
        /// </summary>
        public static object? DecodeValue(this string value, PropertyValueType type)
        {
            if (value == null)
                return null;

            switch (type)
            {
                case PropertyValueType.Array:
                    {
                        // Dashes, spaces and line breaks are removed first, so "0A-FF", "0A FF"
                        // and "0AFF" all decode to {0x0A, 0xFF}.
                        value = value.Replace("-", "");
                        value = value.Replace(" ", "").Replace("\n", "").Replace("\r", "");
                        // Each byte takes two hex digits, and integer division drops a trailing
                        // odd digit, so "0AF" gives the single byte 0x0A.
                        var bytesCount = value.Length / 2;

                        var res = new byte[bytesCount];

                        using (StringReader sr = new StringReader(value))
                        {
                            for (int i = 0; i < bytesCount; i++)
                            {
                                // Reads the next two characters as one base-16 byte; non-hex
                                // characters make Convert.ToByte throw FormatException.
                                res[i] = Convert.ToByte(new string(new char[2] { (char)sr.Read(), (char)sr.Read() }), 16);
                            }
                        }

                        return res;
                    }

                case PropertyValueType.I1: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToSByte(value);
                case PropertyValueType.I2: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToInt16(value);
                case PropertyValueType.I4: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToInt32(value);
                case PropertyValueType.R4: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToSingle(value, CultureInfo.InvariantCulture);
                case PropertyValueType.R8:
                    {
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            return 0d;
                        }
                        else if (value.ToUpper().Contains("NAN"))
                        {
                            return double.NaN;
                        }
                        else
                        {
                            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        }
                    }
                case PropertyValueType.String: return value;
                case PropertyValueType.UI1: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToByte(value);
                case PropertyValueType.UI2: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToUInt16(value);
                case PropertyValueType.UI4: return string.IsNullOrWhiteSpace(value) ? default : Convert.ToUInt32(value);
                case PropertyValueType.Date:
                    {
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            return DateTime.FromOADate(0);
                        }
                        else if (value == "0")
                        {
                            return DateTime.FromOADate(0);
                        }

                        // The exact invariant formats run before the culture-dependent parse.
                        // Invariant DateTime text, as EncodedValue writes it, matches the second
                        // format.
                        if (DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out var odtres))
                        {
                            return odtres;
                        }
                        else if (DateTime.TryParse(value, out var dtres))
                        {
                            return dtres;
                        }
                        else
                        {
                            return DateTime.FromOADate(0);
                        }
                    }
                case PropertyValueType.Currency: return string.IsNullOrWhiteSpace(value) ? 0 : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case PropertyValueType.Bool:
                    {
                        bool res = false;
                        if (bool.TryParse(value, out res))
                        {
                            return res;
                        }
                        else
                        {
                            // Follows the same rule as the Bool case in NormalizeValue, except
                            // that numeric text goes through Convert.ToInt32. Values outside the
                            // int range therefore throw OverflowException here.
                            return !string.IsNullOrWhiteSpace(value) && Convert.ToInt32(value) != 0;
                        }
                    }
                default: break;
            }
            return null;
        }

        /// <summary>
        /// The boundary value itself counts as static.
        /// </summary>
        private static bool IsStaticDefinitionId(int baseId)
            => baseId >= 2000000000;
    }
}
