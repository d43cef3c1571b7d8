/*
 * Turns an enum value, or a collection of enum values, into description strings for display, and
 * maps a chosen description back to its enum member. Convert tries the collection path first and
 * falls back to a single value; ConvertBack scans every member of the target enum type.
 */
using RCD.Model;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace VELRENIA.RCD.View
{
    public class EnumDescriptionConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var result = TryConvertEnumerable(value);
            // A non-null list means the value was enumerable; a string is also enumerable, and
            // since its chars are not enums it yields an empty list here.
            if (result != null)
                return result;

            var enumValue = value as System.Enum;
            // A value that is neither enumerable nor an enum becomes a readable message instead of
            // an exception.
            return enumValue == null ? "Value is not an Enum: " + value : enumValue.Description();
        }

        private List<string> TryConvertEnumerable(object value)
        {
            if (!(value is IEnumerable enumerable))
                return null;

            // OfType silently drops elements that are not enums, so a mixed collection yields only
            // the enum descriptions.
            return enumerable.OfType<System.Enum>()
                             .Select(e => e.Description())
                             .ToList();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
                return null;

            // The first member whose description matches wins, so two members sharing a
            // description always map back to the earlier one.
            foreach (var obj in System.Enum.GetValues(targetType))
            {
                var description = (obj as System.Enum)?.Description();
                if (description == (string)value)
                    return obj;
            }

            // Text matching no description throws rather than returning a default member.
            throw new System.ArgumentException("Unable to match string to Enum description");
        }
    }
}
