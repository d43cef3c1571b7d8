/*
 * Converts a tariff number from 1 to 8 into a named system brush, taking an int or a string parsed
 * whole or from its last space-separated word. Values outside 1 to 8 and other types give null,
 * and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs.Converters;

[ValueConversion(typeof(int), typeof(Brush))]
[ValueConversion(typeof(string), typeof(Brush))]
public class NumberToColorOfTariffConverter : IValueConverter
{
	private const int DefaultResult = -1;

	/// <summary>
	/// Shared instance, created on first access; Styles uses it for tariff cells.
	/// </summary>
	public static Lazy<NumberToColorOfTariffConverter> Instance { get; } = new();

	public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
	{
		if (value == null)
			return null;

		var i = GetIndex(value);
		return i switch
		{
			1 => Brushes.DarkOrange,
			2 => Brushes.LightGreen,
			3 => Brushes.Yellow,
			4 => Brushes.CornflowerBlue,
			5 => Brushes.OrangeRed,
			6 => Brushes.DarkOrchid,
			7 => Brushes.Pink,
			8 => Brushes.Plum,
			_ => null
		};
	}

	public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture) => null;

	private int GetIndex(object value)
	{
		if (value is int i)
			return i;

		if (value is string s)
			return GetIndexFromString(s);

		return DefaultResult;
	}

	private int GetIndexFromString(string value)
	{
		if (int.TryParse(value, out var i))
			return i;
		
		// "Tariff 8" fails the whole parse, then "8" parses and maps to Plum. "Tariff 9" parses to
		// 9, which has no case, so the result is null.
		return int.TryParse(value.Split(' ').Last(), out i) ? i : DefaultResult;
	}
}
