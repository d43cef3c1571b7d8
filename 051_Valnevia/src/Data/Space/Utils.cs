/*
 * Converts property values between their stored string form and typed .NET values, driven by
 * PropertyValueType. GetTypedValue(string) parses trimmed text into the CLR type that GetValueType
 * names for each value type, and GetTypedValueSafe turns any failure into null. EncodedValue goes
 * the other way: Bool becomes "0"/"1", dates use one fixed format, byte arrays go through
 * EncodeArrayData, and everything else becomes invariant-culture text cut to MaxValueLength. Byte
 * arrays use a two-characters-per-byte nibble encoding shared by DecodeArrayData and
 * EncodeArrayData. The generic GetTypedValue<T> converts an already-typed object to T, with
 * special cases for Guid, enums and bool.
 */
using System;
using Valnevia.Data;
using Valnevia.Data.Space;

namespace Valnevia.Data.Space
{
    public static class Utils
    {
        /// <summary>
        /// Longest string EncodedValue returns for types other than Bool, Array and Date; longer
        /// text keeps only its first 140 characters.
        /// </summary>
        public const int MaxValueLength = 140;

#pragma warning disable CA1305 // Укажите IFormatProvider
        /// <summary>
        /// Tried by TryParseExact for Date values. All formats are day-first with dots as date
        /// separators, and the time-only ones leave the date part at 1 Jan 0001, which
        /// GetTypedValue then replaces.
        /// </summary>
        private static readonly string[] DateFormats = new string[] {
            "dd.MM.yy HH:mm:ss.fff",
            "dd.MM.yyyy HH:mm:ss.fff",
            "dd.MM.yy HH:mm:ss,fff",
            "dd.MM.yyyy HH:mm:ss,fff",
            "d.MM.yy H:mm:ss,fff",
            "HH:mm:ss",
            "dd.MM.yyyy HH:mm:ss",
            "dd.MM.yyyy H:mm:ss",
            "dd.MM.yy HH:mm:ss",
            "dd.MM.yy H:mm:ss",
            "d.MM.yy HH:mm:ss",
            "HH:mm:ss,fff",
            "HH:mm:ss.fff",
            "dd.MM.yy",
            "dd.MM.yyyy",
            "d.MM.yyyy",
            "HH:mm",
            "H:mm",
            "H:mm:ss"};
#pragma warning restore CA1305 // Укажите IFormatProvider

        private static readonly System.Globalization.CultureInfo InvariantCulture =
            System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Reverses EncodeArrayData: each pair of characters gives one byte, taking the first
        /// character's code minus 48 as the high nibble and the second's as the low nibble. For
        /// example, "1?" gives (1 &lt;&lt; 4) | 15 = 0x1F. Null, blank or odd-length input gives an
        /// empty array.
        /// </summary>
        public static byte[] DecodeArrayData(string encodedArrayData)
        {
            if (string.IsNullOrWhiteSpace(encodedArrayData) || encodedArrayData.Length % 2 != 0)
            {
                return new byte[] { };
            }

            var decodedArrayData = new byte[encodedArrayData.Length / 2];
            var i = 0;
            var j = 0;
            while (i < (encodedArrayData.Length / 2))
            {
                decodedArrayData[i] =
                    (byte)((((encodedArrayData[j]) - 48) << 4) | (encodedArrayData[j + 1] - 48));
                i++;
                j += 2;
            }

            return decodedArrayData;
        }

        /// <summary>
        /// Writes each byte as two characters, high nibble then low, each nibble added to the code
        /// of '0'. Nibbles 10 to 15 therefore come out as ':' through '?', not hex letters; for
        /// example, 0x1F becomes "1?". Null or empty input gives an empty string.
        /// </summary>
        public static string EncodeArrayData(byte[] sourceArray)
        {
            if (sourceArray == null || sourceArray.Length == 0)
            {
                return string.Empty;
            }

            var encodedArrayData = new char[sourceArray.Length * 2];
            for (var i = 0; i < sourceArray.Length; i++)
            {
                encodedArrayData[i * 2] = (char)((sourceArray[i] >> 4) + 48);
                encodedArrayData[(i * 2) + 1] = (char)((sourceArray[i] & 15) + 48);
            }

            return new string(encodedArrayData);
        }

        /// <summary>
        /// Same as GetTypedValue(string, type), but any exception, including the one from calling
        /// Trim on a null value or from a bad number format, becomes null.
        /// </summary>
        public static object GetTypedValueSafe(string value, PropertyValueType type)
        {
            try
            {
                return GetTypedValue(value, type);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Trims the input, then converts it by type. For numeric types and Currency, blank text
        /// gives zero boxed as the matching type. Integer types are parsed by Convert with the
        /// current culture. Bad formats or out-of-range numbers throw, and unknown types give null.
        /// </summary>
        public static object GetTypedValue(this string value, PropertyValueType type)
        {
            value = value.Trim();
            switch (type)
            {
                case PropertyValueType.I1:
                    return string.IsNullOrWhiteSpace(value) ? (sbyte)0 : Convert.ToSByte(value);
                case PropertyValueType.I2:
                    return string.IsNullOrWhiteSpace(value) ? (short)0 : Convert.ToInt16(value);
                case PropertyValueType.I4:
                    return string.IsNullOrWhiteSpace(value) ? 0 : Convert.ToInt32(value);
                case PropertyValueType.R4:
                    // Decimal commas and points are both accepted because PrepareFloat normalizes
                    // the separator before the invariant-culture parse; for example, "3,5" gives
                    // 3.5f.
                    return string.IsNullOrWhiteSpace(value) ? 0F : Convert.ToSingle(PrepareFloat(value), InvariantCulture);
                case PropertyValueType.R8:
                    return string.IsNullOrWhiteSpace(value) ? 0D : Convert.ToDouble(PrepareFloat(value), InvariantCulture);
                case PropertyValueType.String:
                    return value;
                case PropertyValueType.UI1:
                    // UI1 is parsed as Int32 and its absolute value taken before the cast, so "-5"
                    // gives 5.
                    return string.IsNullOrWhiteSpace(value) ? (byte)0 : (byte)Math.Abs(Convert.ToInt32(value));
                case PropertyValueType.UI2:
                    return string.IsNullOrWhiteSpace(value) ? (ushort)0 : Convert.ToUInt16(value);
                case PropertyValueType.UI4:
                    return string.IsNullOrWhiteSpace(value) ? 0U : Convert.ToUInt32(value);
                case PropertyValueType.Date:
                    // Blank text or "0" maps to the OLE Automation zero date, 30 Dec 1899 at
                    // midnight. Text that matches none of the formats gets the same value.
                    if (string.IsNullOrWhiteSpace(value) || value == "0")
                    {
                        return DateTime.FromOADate(0D);
                    }

                    if (!DateTime.TryParseExact(value, DateFormats, InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out var date))
                    {
                        return DateTime.FromOADate(0D);
                    }

                    // With NoCurrentDateDefault, a time-only format leaves the date at 1 Jan 0001.
                    // The time is moved onto the OLE zero date so it matches the blank case; for
                    // example, "14:30" becomes 30.12.1899 14:30:00.
                    if (date.Year == 1 && date.Month == 1 && date.Day == 1)
                    {
                        date = new DateTime(1899, 12, 30) + (date - date.Date);
                    }

                    return date;
                case PropertyValueType.Currency:
                    return string.IsNullOrWhiteSpace(value) ? 0M : Convert.ToDecimal(value, InvariantCulture);
                case PropertyValueType.Bool:
                    bool b = false;
                    // "true"/"false" in any letter case are tried first. Otherwise blank is false
                    // and any non-zero integer is true, while a non-integer such as "yes" throws.
                    if (bool.TryParse(value, out b))
                    {
                        return b;
                    }
                    return !string.IsNullOrWhiteSpace(value) && Convert.ToInt32(value) != 0;
                case PropertyValueType.Array:
                    return DecodeArrayData(value);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts an already-typed value to T. Null gives defValue, and a Nullable&lt;X&gt;
        /// target is converted as X. Anything not handled below goes through Convert.ChangeType,
        /// which throws for unsupported pairs.
        /// </summary>
        public static T GetTypedValue<T>(this object value, T defValue = default)
        {
            if (value == null)
            {
                return defValue;
            }

            Type t = typeof(T);
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                t = Nullable.GetUnderlyingType(typeof(T));
            }

            // Guids are parsed from the value's text; an empty string returns defValue.
            if (t == typeof(Guid))
            {
                var v = value.ToString();
                if (string.IsNullOrEmpty(v))
                {
                    return defValue;
                }

                return (T)Convert.ChangeType(Guid.Parse(v), typeof(Guid));
            }

            // Enums are built from the value's Int64 form, so numbers and numeric strings work but
            // enum names throw.
            if (t.IsEnum)
            {
                return (T)Enum.ToObject(t, Convert.ToInt64(value));
            }

            if (t == typeof(bool))
            {

                bool b = false;

                // For strings, blank gives defValue and "true"/"false" are parsed directly.
                // Anything else is read as a number with ',' as the decimal point, so "0,0" gives
                // false and "0,5" gives true.
                if (value is string sValue)
                {
                    if (string.IsNullOrWhiteSpace(sValue))
                    {
                        return defValue;
                    }

                    if (bool.TryParse(sValue, out b))
                    {
                        return (T)(object)b;
                    }
                    sValue = sValue.Replace(',', '.');
                    return (T)(object)(Convert.ToDouble(sValue, InvariantCulture) != 0);
                }

                if (value is bool)
                {
                    var oB = (bool)value;
                    return (T)(object)oB;
                }
                else
                {
                    // Other non-bool values are true when their double value is non-zero.
                    return (T)(object)(Convert.ToDouble(value) != 0);
                }
            }

            return (T)Convert.ChangeType(value, t);
        }

        /// <summary>
        /// Makes the decimal separator match InvariantCulture's, which is '.', so "1,25" becomes
        /// "1.25" before parsing.
        /// </summary>
        private static string PrepareFloat(string value)
        {
            if (InvariantCulture.NumberFormat.NumberDecimalSeparator == ".")
            {
                return value.Replace(',', '.');
            }
            else
            {
                return value.Replace('.', ',');
            }
        }

        /// <summary>
        /// Turns a typed value into its stored string, the counterpart of GetTypedValue(string,
        /// type). Array values must be byte[] for the cast to succeed.
        /// </summary>
        public static string EncodedValue(object value, PropertyValueType type)
        {
            string strValue;
            switch (type)
            {
                case PropertyValueType.Bool:
                    // Convert.ToInt64 accepts bool and numeric values, so true and 5 both give
                    // "1".
                    return Convert.ToInt64(value) == 0 ? "0" : "1";
                case PropertyValueType.Array:
                    return EncodeArrayData((byte[])value);
                // Dates may arrive as an OLE Automation double, a DateTime, or text parsed through
                // the Date branch of GetTypedValue. Any failure gives an empty string instead of
                // an exception. The output format is one of DateFormats, so the string parses
                // back.
                case PropertyValueType.Date:
                    try
                    {
                        DateTime dt;
                        if (value is Double)
                        {
                            dt = DateTime.FromOADate((double)value);
                        }
                        else if (value is DateTime time)
                        {
                            dt = time;
                        }
                        else
                        {
                            dt = (DateTime)GetTypedValue(value.ToString(), PropertyValueType.Date);
                        }

                        strValue = dt.ToString("dd.MM.yyyy HH:mm:ss.fff");
                    }
                    catch (Exception)
                    {
                        strValue = "";
                    }

                    break;
                default:
                    // Trailing NUL characters are stripped before the length cap; for example, a
                    // 200-character string keeps its first 140 characters.
                    strValue = Convert.ToString(value, InvariantCulture).TrimEnd('\0');
                    if (strValue.Length > MaxValueLength)
                    {
                        strValue = strValue[..MaxValueLength];
                    }

                    return strValue;

            }

            return strValue;

        }

        /// <summary>
        /// Maps each value type to the CLR type that GetTypedValue(string, type) produces for it;
        /// unknown values throw NotSupportedException.
        /// </summary>
        public static Type GetValueType(this PropertyValueType propertyValueType)
        {
            switch (propertyValueType)
            {
                case PropertyValueType.I1:
                    return typeof(sbyte);
                case PropertyValueType.I2:
                    return typeof(short);
                case PropertyValueType.I4:
                    return typeof(int);
                case PropertyValueType.R4:
                    return typeof(float);
                case PropertyValueType.R8:
                    return typeof(double);
                case PropertyValueType.String:
                    return typeof(string);
                case PropertyValueType.UI1:
                    return typeof(byte);
                case PropertyValueType.UI2:
                    return typeof(ushort);
                case PropertyValueType.UI4:
                    return typeof(uint);
                case PropertyValueType.Date:
                    return typeof(DateTime);
                case PropertyValueType.Currency:
                    return typeof(decimal);
                case PropertyValueType.Bool:
                    return typeof(bool);
                case PropertyValueType.Array:
                    return typeof(byte[]);
                default:
                    throw new NotSupportedException(string.Format("Тип значения {0} не поддерживается", propertyValueType));
            }
        }
    }
}
