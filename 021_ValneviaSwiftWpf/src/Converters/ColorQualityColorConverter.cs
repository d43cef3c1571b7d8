/*
 * Picks a brush for a ColorQuality value so that a binding can color an element by quality.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.Wpf.Converters
{
    [ValueConversion(typeof(Model.Common.ColorQuality), typeof(Brush))]
    public class ColorQualityColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
            {
                return null;
            }

            // A value that is not a defined member gives null, the same as a null input, leaving
            // the target without a brush.
            if (Enum.IsDefined(typeof(Model.Common.ColorQuality), value))
            {
                switch((Model.Common.ColorQuality)value)
                {
                    case Model.Common.ColorQuality.Good:
                        return Brushes.LightGreen;
                    case Model.Common.ColorQuality.Bad:
                        return Brushes.Red;
                    case Model.Common.ColorQuality.Warning:
                        return Brushes.Yellow;
                    // Any defined member other than Good, Bad and Warning is drawn in black.
                    default:
                        return Brushes.Black;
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
