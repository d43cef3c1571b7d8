using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{

	/// <summary>
	/// Returns System.Drawing brushes, not System.Windows.Media ones; read-only gives gray,
	/// editable gives black, and a non-bool gives null.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(System.Drawing.SolidBrush))]
	public class ReadOnlyBoolToColorConverter : IValueConverter
	{
		private static readonly System.Drawing.SolidBrush Gray = new System.Drawing.SolidBrush(System.Drawing.Color.Gray);
		private static readonly System.Drawing.SolidBrush Black = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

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
