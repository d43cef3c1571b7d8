/*
 * WPF binding converter that shows an element only when the bound counter type is ctS04 or ctS07
 * and hides it otherwise; converting back is not supported.
 */
using RCD.Model;
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace VELRENIA.RCD.View
{
    public class CounterDisplayVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Hidden keeps the element's layout space, unlike Collapsed; every other counter type,
        /// including ctS05 and Unknown, hides it.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value.Equals(CounterType.ctS04) || value.Equals(CounterType.ctS07)
            ? Visibility.Visible
            : Visibility.Hidden;

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotImplementedException();
    }
}
