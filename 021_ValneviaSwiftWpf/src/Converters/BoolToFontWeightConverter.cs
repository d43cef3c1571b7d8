/*
 * Turns a bool into a font weight so that a false value is shown emphasized and any other value,
 * null included, is shown at normal weight.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valnevia.Swift.Wpf.Converters
{
    /// <summary>
    /// Конвертер из bool в FontWeight: false даёт Black (или Bold, если в параметре передано Bold), остальные значения дают Normal
    /// </summary>
    [ValueConversion(typeof(bool), typeof(FontWeight))]
    public class BoolToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the string "Bold", in any letter case, selects Bold; any other or absent
            // parameter leaves Black.
            var fontWeight = parameter is string str
                                    && string.Equals(str, "Bold", StringComparison.OrdinalIgnoreCase)
                            ? FontWeights.Bold
                            : FontWeights.Black;

            if (value is bool boolValue && !boolValue)
            {
                return fontWeight;
            }

            return FontWeights.Normal;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not FontWeight fontWeight)
            {
                return false;
            }

            // Only Bold maps back to true; Black, Normal or a value that is not a FontWeight give
            // false.
            return fontWeight == FontWeights.Bold;
        }
    }
}
