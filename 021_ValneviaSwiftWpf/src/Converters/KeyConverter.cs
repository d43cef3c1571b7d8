/*
 * Converts the keyboard enums from MvvmDialogs.Abstractions into their WPF counterparts for
 * one-way bindings, returning null for any other value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;


namespace Valnevia.Swift.Wpf.Converters
{
    [ValueConversion(typeof(MvvmDialogs.Abstractions.Keyboard.Key), typeof(System.Windows.Input.Key))]
    [ValueConversion(typeof(MvvmDialogs.Abstractions.Keyboard.ModifierKeys), typeof(System.Windows.Input.ModifierKeys))]
    internal class KeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is  MvvmDialogs.Abstractions.Keyboard.Key abstractKey)
            {
                // The value is narrowed to a byte and the WPF Key with the same number is
                // returned, so the mapping relies on both enums using the same numbers.
                return Enum.ToObject(typeof(Key), (byte)abstractKey);
            }

            if (value is MvvmDialogs.Abstractions.Keyboard.ModifierKeys abstractKeyType)
            {
                return Enum.ToObject(typeof(ModifierKeys), (byte)abstractKeyType);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
