/*
 * Converts a day number to one of four fixed brushes for WPF bindings. An int is used as is, and a
 * string is parsed whole or else from its last space-separated word. Any other number or type
 * gives null, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs.Converters;

[ValueConversion(typeof(int), typeof(Brush))]
[ValueConversion(typeof(string), typeof(Brush))]
public class NumberToColorOfDayConverter : IValueConverter
{
	private static readonly SolidColorBrush Color1 = new(Color.FromRgb(168, 216, 234));
	private static readonly SolidColorBrush Color2 = new(Color.FromRgb(170, 150, 218));
	private static readonly SolidColorBrush Color3 = new(Color.FromRgb(252, 186, 211));
	private static readonly SolidColorBrush Color4 = new(Color.FromRgb(255, 255, 210));

	/// <summary>
	/// -1 matches no case in Convert, so unparsable input yields no brush.
	/// </summary>
	private const int DefaultResult = -1;

	/// <summary>
	/// Shared instance, created on first access; Styles uses it for day-name cells.
	/// </summary>
	public static Lazy<NumberToColorOfDayConverter> Instance { get; } = new();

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
		
		// "Day 3" fails the whole parse, then its last word "3" gives 3 and Color3. "Day" or ""
		// splits to a single non-number, which gives -1 and a null brush.
		return int.TryParse(value.Split(' ').Last(), out i) ? i : DefaultResult;
	}
}
