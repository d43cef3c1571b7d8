/*
 * Ignores the bound value and returns the converter parameter, so XAML shows a fixed object
 * whenever the binding updates; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Valnevia.Swift.Wpf.Converters
{
    [ValueConversion(typeof(object), typeof(object))]
    public class ReturnParamConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => parameter;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
