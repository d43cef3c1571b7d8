/*
 * Converts a week number from 1 to 4 into one of four fixed brushes, taking an int or a string
 * parsed whole or from its last space-separated word. Other numbers, unparsable strings and other
 * types give null, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs.Converters;

[ValueConversion(typeof(int), typeof(Brush))]
[ValueConversion(typeof(string), typeof(Brush))]
public class NumberToColorOfWeekConverter : IValueConverter
{
	private static readonly SolidColorBrush Color1 = new(Color.FromRgb(249, 237, 105));
	private static readonly SolidColorBrush Color2 = new(Color.FromRgb(240, 138, 93));
	private static readonly SolidColorBrush Color3 = new(Color.FromRgb(184, 59, 94));
	private static readonly SolidColorBrush Color4 = new(Color.FromRgb(106, 44, 112));

	/// <summary>
	/// -1 matches no case in Convert, so unparsable input yields null.
	/// </summary>
	private const int DefaultResult = -1;

	/// <summary>
	/// Shared instance, created when Value is first read.
	/// </summary>
	public static Lazy<NumberToColorOfWeekConverter> Instance { get; } = new();

	public object? Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
	{
		if (value == null)
			return null;

		var i = GetIndex(value);
		return i switch
		{
			1 => Color1,
			2 => Color2,
			3 => Color3,
			4 => Color4,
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
		
		// "Week 2" fails the whole parse, then its last word "2" maps to Color2. "Week two" gives
		// -1 and therefore null.
		return int.TryParse(value.Split(' ').Last(), out i) ? i : DefaultResult;
	}
}
