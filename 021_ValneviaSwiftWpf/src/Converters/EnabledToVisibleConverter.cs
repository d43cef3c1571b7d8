/*
 * Shows or collapses an element from an Enabled value, accepting either the enum or any integer
 * type holding its number.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Valnevia.Swift.Model.Objects.Enums;

namespace Valnevia.Swift.Wpf.Converters
{
    [ValueConversion(typeof(Enabled), typeof(Visibility))]
    internal class EnabledToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enabled visibility = GetEnum(value);
            // Only Off collapses; every other value, including numbers with no named member, is
            // Visible.
            return (visibility != Enabled.Off) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        private Enabled GetEnum(object value)
        {
            if (value is byte or sbyte or short or ushort or int or uint or long or ulong)
            {
                return (Enabled)System.Convert.ToInt64(value);
            }

            if (value is Enabled)
            {
                return (Enabled)value;
            }

            // Null and other types fall back to Invisible, which is not Off and therefore converts
            // to Visible.
            return Enabled.Invisible;
        }
    }
}
