/*
 * Turns a ModemType binding into a visibility in two modes. With a ModemType parameter, the
 * element is shown only when the value equals that parameter. With no parameter, it is shown only
 * when the value is not a named member of the enum.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{
    [ValueConversion(typeof(ModemType), typeof(Visibility))]
    public class ModemTypeToVisiblityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ModemType)
            {
                ModemType modemType = (ModemType) value;
                if (parameter is ModemType)
                {
                    ModemType parameterModemType = (ModemType) parameter;
                    return modemType == parameterModemType ? Visibility.Visible : Visibility.Hidden;
                }
            }

            if (value is ModemType)
            {
                ModemType modemType = (ModemType) value;
                if (parameter == null)
				{
					// For example, a ModemType cast from an integer that matches no member is not
					// defined, so the element becomes Visible.
					if (Enum.IsDefined(modemType))
						return Visibility.Hidden;
					return Visibility.Visible;
				}
			}
           
            // A value that is not a ModemType, or a parameter of any other type, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
