/*
 * Maps a number to a highlight brush for one-way WPF bindings; ConvertBack always returns null.
 * Ints are shifted by one before the switch, so int 0 and string "1" both give DarkOrange, int 3
 * and string "4" give CornflowerBlue, and anything else gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.Converters
{
	[ValueConversion(typeof(int), typeof(Brush))]
	[ValueConversion(typeof(string), typeof(Brush))]
	class NumberToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			Type valueType = value.GetType();

			int colorIndex = -1;

			// Other types keep -1, and a string that fails to parse leaves 0, so both fall to the
			// default null.
			if (valueType == typeof(int))
				colorIndex = (int)value + 1;
			else if (valueType == typeof(string))
				Int32.TryParse((string)value, out colorIndex);
			
			switch (colorIndex)
			{
				case 1:
					return System.Windows.Media.Brushes.DarkOrange;
				case 2:
					return System.Windows.Media.Brushes.LightGreen;
				case 3:
					return System.Windows.Media.Brushes.Yellow;
				case 4:
					return System.Windows.Media.Brushes.CornflowerBlue;
				default:
					return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
