/*
 * Maps a season-day code to a brush: an int is used as is, a string is parsed, anything else
 * counts as 0, and 1 gives light green, 2 dark orange, every other value red. ConvertBack reverses
 * this against the same static brushes.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.View.Dialogs.PeakHours.Converters;

[ValueConversion(typeof(string), typeof(Brush))]
[ValueConversion(typeof(int), typeof(Brush))]
public class NumberToColorOfSeasonDayConverter : IValueConverter
{
    /// <summary>
    /// Конвертирует 0 в красный, 1 в зелнеый, 2 в оранжевый
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var index = GetIndex(value);

        var result = index switch
        {
            2 => Brushes.DarkOrange,
            1 => Brushes.LightGreen,
            _ => Brushes.Red,
        };

        return result;
    }

    private int GetIndex(object value)
    {
        if (value is int index)
            return index;

        var s = value as string;
        return s switch
        {
            not null => ParseString(s),
            _ => 0
        };
    }

    private int ParseString(string s)
    {
        if (int.TryParse(s, out var isNumber))
            return isNumber;

        // When the whole string is not a number, only its second character is tried: "d2" gives 2
        // and so DarkOrange, while "12" parses whole as 12 and turns red.
        if (s.Length > 1 && int.TryParse(s.Substring(1, 1), out var index))
            return index;

        return 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var brush = value as SolidColorBrush;

        // Matching is by reference to the static brushes, so a brush of the same colour created
        // elsewhere maps back to 0.
        return brush switch
        {
            _ when brush == Brushes.LightGreen => 1,
            _ when brush == Brushes.DarkOrange => 2,
            _ => 0
        };
    }

    public static Lazy<NumberToColorOfSeasonDayConverter> Instance { get; } = new();
}
