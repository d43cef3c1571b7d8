/*
 * WPF value converter that negates a bool in both directions, and passes null through as null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BoolInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            // Any non-null value that is not a bool throws here when it is unboxed.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation undoes itself, so converting back just reuses Convert.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
