/*
 * Shows an element when the bound bool is false or null, and hides it when the bool is true.
 * Converting back treats any value other than Visible as true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Visible;

            // Hidden, not Collapsed, so the element still takes up its layout space.
            return (((bool)value) ? Visibility.Hidden : Visibility.Visible);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            return ((Visibility)value) != Visibility.Visible;
        }
    }
}
