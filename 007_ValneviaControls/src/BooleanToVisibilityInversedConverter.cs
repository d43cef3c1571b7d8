/*
 * Converts a bool to a Visibility in reverse, so true collapses the element and false shows it,
 * and converts back the same way; any other target type or input gives
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Valnevia.Controls
{
    //Visible / collapsed inverse bool converter
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityInversedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any target type other than Visibility gives UnsetValue, which WPF treats as no value
            // produced, not as an error.
            if (!targetType.Equals(typeof(Visibility)))
                return DependencyProperty.UnsetValue;
            if (value == null)
                return DependencyProperty.UnsetValue;
            if ( value is bool )
            {
                bool val = (bool)value;
                // For example, true gives Collapsed and false gives Visible.
                return val ? Visibility.Collapsed : Visibility.Visible;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!targetType.Equals(typeof(bool)))
                return DependencyProperty.UnsetValue;
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (value is Visibility)
            {
                var collapsed = (Visibility)value;
                // Both Hidden and Collapsed map back to true, so only Visible gives false.
                return (collapsed != Visibility.Visible);
            }
            return DependencyProperty.UnsetValue;
        }
    }
}
