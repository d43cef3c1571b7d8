/*
 * Extension helpers read and check OPC property values against their definitions. Enum-linked
 * definitions map between integer OPC values and their text descriptions. Min and max limits are
 * checked in CheckValue. OpcNormalizeValue turns loosely typed input, mostly strings, into the CLR
 * type that Utils.GetValueType maps a PropertyValueType to. The enum helpers all depend on
 * LinkedWithEnum, which decides whether a definition's ValueEnum is usable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Space.Dictionary.Opc;

namespace Valnevia.Services.Space.Opc
{
    public static class OpcPropertyExtentions
    {
        /// <summary>
        /// The definition ID is cast straight to OpcPropertyType, so an ID with no matching enum
        /// member still comes back as an unnamed enum value.
        /// </summary>
        public static OpcPropertyType Type(this IOpcProperty property)
        {
            return (OpcPropertyType)property.Definition.ID;
        }

        /// <summary>
        /// The encoding is chosen by the definition's ValueType, not by the runtime type of Value.
        /// </summary>
        public static object EncodedValue(this IOpcProperty Property)
        {
            return Valnevia.Data.Space.Utils.EncodedValue(Property.Value, Property.Definition.ValueType);
        }

        public static bool LinkedWithEnum(this IOpcProperty property)
        {
            return LinkedWithEnum(property.Definition);
        }

        /// <summary>
        /// True only when ValueEnum is non-null, its ID is neither 0 nor 64, and it has at least
        /// one value. The null check comes first, so a missing ValueEnum short-circuits instead of
        /// throwing.
        /// </summary>
        public static bool LinkedWithEnum(this IOpcPropertyDefinition propertyDef)
        {
            return propertyDef.ValueEnum != null &&
                   propertyDef.ValueEnum.ID != 0 &&
                   propertyDef.ValueEnum.ID != 64 &&
                   propertyDef.ValueEnum.Values.Count > 0;
        }

        /// <summary>
        /// Enum-linked definitions take precedence over limits: a value is valid only if some enum
        /// entry has the same OPCValue. Otherwise each enabled limit is checked, and both are
        /// inclusive, so with MinValue 0 and MaxValue 100 the value 100 passes and 150 fails.
        /// </summary>
        public static bool CheckValue(this IOpcPropertyDefinition definition, object value)
        {
	        if (LinkedWithEnum(definition))
	        {
		        try
		        {
			        int intValue = Convert.ToInt32(value);
			        return definition.ValueEnum.Values.Any(v => v.OPCValue == intValue);
		        }
		        catch (Exception)
		        {
			        // A value that cannot be converted to int is rejected in the enum case.
			        return false;
		        }
	        }else if (definition.UseMax || definition.UseMin)
	        {
		        try
		        {
			        var doubleValue = Convert.ToDouble(value);
			        if (definition.UseMin && doubleValue < definition.MinValue) return false;
			        if (definition.UseMax && doubleValue > definition.MaxValue) return false;
		        }
		        catch (Exception)
		        {
			        // In the range case, a value that cannot be read as a number is accepted,
			        // unlike the enum case above.
			        return true;
		        }
	        }
	        return true;
        }

        /// <summary>
        /// Returns an empty string for a null definition or value. For a non-enum definition it
        /// returns val.ToString(). Otherwise the absolute integer value is looked up, so -3 finds
        /// the entry whose OPCValue is 3, and the method falls back to val.ToString() when no entry
        /// matches.
        /// </summary>
        public static string GetValueDescription(this IOpcPropertyDefinition definition, object val)
        {
            if (definition == null || val == null)
            {
                return string.Empty;
            }

            if (!LinkedWithEnum(definition))
            {
                return val.ToString();
            }

            var enumVal = FirstEnumByValue(definition, Math.Abs(Convert.ToInt32(val)));
            if (enumVal == null)
            {
                return val.ToString();
            }

            return enumVal.ValueDescription;
        }

        /// <summary>
        /// Either access right or the Editable flag alone is enough to make the property
        /// user-writable.
        /// </summary>
        public static bool CanWriteByUser(this IOpcPropertyDefinition definition)
        {
			return
                definition.AccessRight == PropertyAccessRight.UserWritable ||
                definition.AccessRight == PropertyAccessRight.ReadWrite ||
                definition.Editable;
        }

        public static bool IsConfig(this IOpcPropertyDefinition definition)
        {
            return IsConfig((OpcPropertyType)definition.ID, definition.AccessRight, definition.Editable);
        }

        /// <summary>
        /// The type and access right are accepted but not used; the result is just the editable
        /// flag.
        /// </summary>
        public static bool IsConfig(OpcPropertyType type, PropertyAccessRight accessRight, bool editable)
        {
            return editable;
        }

        /// <summary>
        /// Inverse of GetValueDescription: it returns the OPCValue of the first entry whose
        /// description matches, ignoring case by default. It throws InvalidOperationException when
        /// the definition has no usable enum and IndexOutOfRangeException when nothing matches.
        /// </summary>
        public static int GetEnumValue(this IOpcPropertyDefinition definition, string valueDescription, bool ignoreCase = true)
        {
            if (!LinkedWithEnum(definition))
            {
                throw new InvalidOperationException();
            }

            foreach (var value in definition.ValueEnum.Values)
            {
                if (string.Compare(value.ValueDescription, valueDescription, ignoreCase) == 0)
                {
                    return value.OPCValue;
                }
            }
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Does not check ValueEnum for null, so callers run LinkedWithEnum first, as
        /// GetValueDescription does. It returns the first matching entry, or null.
        /// </summary>
        public static IEnumValue FirstEnumByValue(IOpcPropertyDefinition definition, int val)
        {
            foreach (IEnumValue value in definition.ValueEnum.Values)
            {
                if (value.OPCValue == val)
                {
                    return value;
                }
            }

            return null;
        }
        
        /// <summary>
        /// A null value stays null. A value already of the mapped CLR type is returned unchanged,
        /// so only mismatched values reach the conversions below.
        /// </summary>
        public static object OpcNormalizeValue(this object value, PropertyValueType type)
        {
	        if (value == null)
	        {
		        return null;
	        }
            Type systemType = Valnevia.Data.Space.Utils.GetValueType(type);
	        if (value.GetType() == systemType)
	        {
                return value;
            }
            // For Bool, "true"/"false" strings parse directly. Any other non-blank string goes
            // through Convert.ToInt64, so "1" gives true and "0" gives false, while a blank string
            // gives false.
            if (type == PropertyValueType.Bool)
	        {
		        if (value is string)
		        {
			        return bool.TryParse(value.ToString(), out var b)
				        ? (object)b
				        : (!string.IsNullOrWhiteSpace(value.ToString()) && Convert.ToInt64(value) != 0);
		        }
                return Convert.ChangeType(value, systemType);
            }

            if (type == PropertyValueType.Binary)
	        {
		        // A byte array passes through. Anything else is decoded as a string, and a
		        // non-string value is passed to DecodeArrayData as null.
		        return value is byte[] ? (object)value : Valnevia.Data.Space.Utils.DecodeArrayData(value as string);
            }
            

            // For string input, a blank string becomes the zero value of the target numeric type
            // instead of throwing.
            if (value is string metval)
	        {
		        switch (type)
		        {
                    case PropertyValueType.Int8:
                        return string.IsNullOrWhiteSpace(metval) ? (sbyte)0 : Convert.ToSByte(metval);
                    case PropertyValueType.Int16:
                        return string.IsNullOrWhiteSpace(metval) ? (short)0 : Convert.ToInt16(metval);
                    case PropertyValueType.Int32:
                        return string.IsNullOrWhiteSpace(metval) ? 0 : Convert.ToInt32(metval);
                    // Commas become the invariant decimal separator before parsing, so "1,5" and
                    // "1.5" both give 1.5f.
                    case PropertyValueType.Float:
                        return string.IsNullOrWhiteSpace(metval)
                            ? 0f
                            : Convert.ToSingle(
                                metval.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator),
                                CultureInfo.InvariantCulture);
                    case PropertyValueType.Double:
                        return string.IsNullOrWhiteSpace(metval)
                            ? 0d
                            : Convert.ToDouble(
                                metval.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator),
                                CultureInfo.InvariantCulture);
                    case PropertyValueType.String:
                        return metval;
                    case PropertyValueType.Uint8:
                        return string.IsNullOrWhiteSpace(metval) ? (byte)0 : Convert.ToByte(metval);
                    case PropertyValueType.Uint16:
                        return string.IsNullOrWhiteSpace(metval) ? (ushort)0 : Convert.ToUInt16(metval);
                    case PropertyValueType.Uint32:
                        return string.IsNullOrWhiteSpace(metval) ? (uint)0 : Convert.ToUInt32(metval);
                    // A blank string and "0" both give the OLE Automation zero date.
                    case PropertyValueType.DateTime:
                        if (string.IsNullOrWhiteSpace(metval))
                        {
                            return DateTime.FromOADate(0);
                        }

                        if (metval == "0")
                        {
                            return DateTime.FromOADate(0);
                        }

                        string sMilisec = "0";
                        int point = metval.LastIndexOf(".", StringComparison.Ordinal);
                        int pos = metval.LastIndexOf(" ", StringComparison.Ordinal);
                        // A fractional part after the time is split off by hand: "01.02.2020
                        // 10:00:00.250" parses the rest and adds 250 ms. Digits are read as a
                        // decimal fraction of a second, so ".5" adds 500 ms.
                        if (pos > 0 && point > 0 && pos < point)
                        {
                            sMilisec = metval.Substring(point + 1);
                            metval = metval.Remove(point);
                        }

                        // When no fraction was split off, sMilisec stays "0" and no ticks are
                        // added. DateTime.Parse itself uses the current culture.
                        return DateTime.Parse(metval).AddTicks((long)Math.Round(double.Parse("0." + sMilisec, CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond));
                    case PropertyValueType.Decimal:
                        // Decimal is parsed with the invariant culture but, unlike Float and
                        // Double, commas are not replaced first.
                        return string.IsNullOrWhiteSpace(metval) ? decimal.Zero : Convert.ToDecimal(metval, CultureInfo.InvariantCulture);
                    default:
                        // A string value with a type not listed above yields null.
                        return null;
		        }
	        }
	        else if (type == PropertyValueType.DateTime)
	        {
		        // A non-string value for DateTime is read as an OLE Automation date number, so 1.5
		        // is one and a half days after the zero date.
		        return value is DateTime ? (object)value : DateTime.FromOADate(Convert.ToDouble(value));
	        }

	        // Any other non-string value is converted with Convert.ChangeType to the mapped type.
	        return Convert.ChangeType(value, systemType);
        }
    }
}
