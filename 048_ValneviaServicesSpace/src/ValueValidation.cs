using Valnevia.Data.Space;
using System.Text.RegularExpressions;
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace Valnevia.Services.Space
{
    public static class ValueValidation
    {
        /// <summary>
        /// Null always counts as valid. Ranges passed in replace the definition's own ranges
        /// instead of being combined with them.
        /// </summary>
        public static ValidationResult ValidateValue(this IPropertyDefinition propertyDefinition, object value, IEnumerable<IValueRange>? ranges = null)
        {
            if (value == null)  // The case of null valued property. Property without assigned value.
                return ValidationResult.Valid;

            if (propertyDefinition.IsNumberic() || propertyDefinition.ValueType == PropertyValueType.Enumerated)
            {
                if (propertyDefinition.LinkedWithEnum())
                    return ValidateEnumeratedValue(propertyDefinition, ranges ?? propertyDefinition.Ranges, value);

                return ValidateNumericValue(propertyDefinition, ranges ?? propertyDefinition.Ranges, value);
            }
            else if (propertyDefinition.ValueType == PropertyValueType.String)
                return ValidateStringValue(propertyDefinition, value);

            return ValidationResult.Valid;
        }

        private static ValidationResult ValidateStringValue(IPropertyDefinition propertyDefinition, object value)
        {
            if (value == null)  // The case of null valued property. Property without assigned value.
                return ValidationResult.Valid;

            var result = ValidationResult.Valid;
            string text = value.ToString();

            var expression = propertyDefinition.RegularExpression();
            if (!string.IsNullOrEmpty(expression))
            {
                // The pattern is compiled on every call and is not anchored, so it only has to
                // match somewhere in the text.
                Regex regex = new(expression);

                result = regex.IsMatch(text) ? ValidationResult.Valid : ValidationResult.Invalid;
            }

            // Length limits are checked only after the pattern matches. Too short is tested before
            // too long.
            if (result != ValidationResult.Valid)
                return result;
            if (text.Length < propertyDefinition.MinLength())
                return ValidationResult.TooShort;
            else if (text.Length > propertyDefinition.MaxLength())
                return ValidationResult.TooLong;

            return ValidationResult.Valid;
        }

        private static ValidationResult ValidateEnumeratedValue(IPropertyDefinition property, IEnumerable<IValueRange> ranges, object value)
        {
            var numericResult = ValidateNumericValue(property, ranges, value); // Validates against ranges if any.

            if (numericResult != ValidationResult.Valid)
                return numericResult;

            if (!property.LinkedWithEnum()) // if the range does not cover the enumeration, the value will be considered as valid
                return ValidationResult.Valid;

            // When the property value category is a bit mask, the same validation procedure
            // cannot be applied since the value is most likely to be a combination of more than
            // one value. For that reason the validation routine tries to split the original original value to
            // a number of bit masks (values that are se to 1) and validate that the resulted number set
            // contains only supported (defined) bit masks i.e. values. At the end, the procedure also checks
            // the value against the valid ranges the custommer of the engine specified.
            if (property.ValueCategory == PropertyValueCategory.BinaryMask || property.ValueCategory == PropertyValueCategory.DecimalMask)
                return ValidateBitMaskValue(property, ranges, value);

            try
            {
                var dval = Convert.ToDouble(value, CultureInfo.InvariantCulture);

                // Doubles are compared within a small tolerance, so an enum value of 3 also
                // accepts 3.000004.
                return property.ValueEnum.Values.Any(enumDef => Math.Abs(Convert.ToDouble(enumDef.Value) - dval) < 5e-06) ? 
                    ValidationResult.Valid : 
                    ValidationResult.OutOfRange;
            }
            catch (Exception)
            {
                return ValidationResult.Invalid;
            }
        }

        private static ValidationResult ValidateBitMaskValue(IPropertyDefinition propertyDefinition, IEnumerable<IValueRange> ranges, object value)
        {
            if (!propertyDefinition.LinkedWithEnum())
                return ValidationResult.Valid;  // In case when the custom does not supply values.

            if (propertyDefinition.ValueCategory != PropertyValueCategory.BinaryMask && propertyDefinition.ValueCategory != PropertyValueCategory.DecimalMask)
                return ValidationResult.Valid;
            try
            {
                // Convert.ToUInt64 throws on negative or fractional input, and that exception
                // makes the value Invalid.
                var bitValue = Convert.ToUInt64(value);

                for (int index = 0; index < 64; index++)
                {
                    // The 64 set bits are checked one at a time, so each bit on its own must be a
                    // defined enum value. For example, 5 passes only when both 1 and 4 are
                    // defined.
                    var mask = (ulong)Math.Pow(2, index);

                    if ((bitValue & mask) != 0)
                    {
                        if (!IsSupportedMask(mask, propertyDefinition.ValueEnum.Values, ranges))
                            return ValidationResult.OutOfRange;
                    }
                }

                return ValidationResult.Valid;
            }
            catch (Exception)
            {
                return ValidationResult.Invalid;
            }
        }

        private static bool IsSupportedMask(ulong bitMask, IEnumerable<IEnumValue> enumValues, IEnumerable<IValueRange> ranges)
        {
            // When ranges are given, each single bit must also fall inside one of them.
            if (ranges != null && ranges.Any() && !ranges.Any(range => range.Min <= bitMask && bitMask <= range.Max))
                return false;

            return enumValues.Any(enumDef => Convert.ToUInt64(enumDef.Value) == bitMask);
        }

        private static ValidationResult ValidateNumericValue(IPropertyDefinition propertyDefinition, IEnumerable<IValueRange> ranges, object value)
        {
            try
            {
                var dval = Convert.ToDouble(value, CultureInfo.InvariantCulture);

                // A value that cannot be converted is still Invalid even when there are no ranges,
                // because the conversion runs first.
                if (ranges is null || !ranges.Any())
                    return ValidationResult.Valid;

                return ranges.Any(range =>
                {
                    if (dval < range.Min || dval > range.Max)    // Check range consistence.
                        return false;

                    // The step is measured from zero, not from range.Min. For example, with a step
                    // of 0.5, the value 2.5 gives 5.0 and passes, while 2.3 gives 4.6 and fails.
                    double check = (double)dval / (double)range.Step;
                    return (Math.Abs(check - Math.Round(check)) <= 5e-05);   // Check step consistence.
                }) ? ValidationResult.Valid : ValidationResult.OutOfRange; 
            }
            catch (Exception)
            {
                return ValidationResult.Invalid;
            }
        }
    };
}
