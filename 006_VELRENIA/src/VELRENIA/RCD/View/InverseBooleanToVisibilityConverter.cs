/*
 * Binding converter that inverts a boolean into visibility: true becomes Collapsed, and false or
 * null become Visible; converting back, any visibility other than Visible becomes true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace VELRENIA.RCD.View
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Visible;

            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;

            // Hidden also maps to true, so only Visible and Collapsed round-trip exactly.
            return (Visibility)value != Visibility.Visible;
        }
    }
}
