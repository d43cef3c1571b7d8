/*
 * Maps a command's state to the brush for its progress bar: a light red vertical gradient for
 * Error and a solid green for every other state.
 */
using Valnevia.Swift.RCD.BLE.Model.Commands;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Valnevia.Swift.RCD.BLE.View.Converters
{
    [ValueConversion(typeof(CommandState), typeof(SolidColorBrush))]
    public class CommandStateToProgressBarColorConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are static, so every binding of every converter instance gets the same two
        /// objects. The gradient runs between two light reds at a 90-degree angle.
        /// </summary>
        static readonly LinearGradientBrush ErrorColor = new LinearGradientBrush(Color.FromArgb(255, 255, 167, 166), Color.FromArgb(255, 255, 224, 224), 90);
        static readonly SolidColorBrush NormalColor = new SolidColorBrush(Color.FromArgb(255, 6, 176, 37));


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CommandState state;
            if (value is CommandState)
            {
                state = (CommandState)value;
            }
            else
            {
                // A value that is not a CommandState, including null, gives null.
                return null;
            }

            if (state == CommandState.Error)
            {
                return ErrorColor;
            }
            else
            {
                return NormalColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way; converting back always gives null.
            return null;
        }
    }
}
