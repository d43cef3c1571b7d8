/*
 * Colours content by a read-only flag, for one-way bindings only; ConvertBack always gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{

	/// <summary>
	/// Read-only gives a gray brush, editable gives black, and a non-bool gives null.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(System.Windows.Media.SolidColorBrush))]
	public class ReadOnlyBoolToColorConverter : IValueConverter
	{
		/// <summary>
		/// Both brushes are static, so one Gray and one Black object are shared by every instance
		/// and every binding.
		/// </summary>
		private static readonly System.Windows.Media.SolidColorBrush Gray = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
		private static readonly System.Windows.Media.SolidColorBrush Black = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool readOnly)
			{
				if (readOnly)
				{
					return Gray;
				}
				else
				{
					return Black;
				}
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
