/*
 * Replaces typing inside an Xceed TimeSpanUpDown with its own segment editing, and is wired as the
 * control's PreviewKeyDown handler. Navigation keys and Ctrl or Alt combinations pass through, and
 * every other key is marked handled. Backspace and Delete reset the current segment to 00. A digit
 * is appended to that segment and kept only if the segment stays in range; the whole time is then
 * clamped to the control's Minimum and Maximum and written back as hh:mm:ss.
 */
using System;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace Valnevia.Swift.Wpf.Crutches
{
    public static class XceedTimeSpanUpDownCrutch
    {
        private const string Zeros = "00";

        public static void TimeSpanUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TimeSpanUpDown control)
            {
                return;
            }

            // These keys are left for the control to handle.
            if (e.Key is Key.Up or Key.Down or Key.Tab or Key.Escape or Key.Enter)
            {
                return;
            }

            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                return;
            }

            // Marking the key handled keeps the control from processing it, so the text is changed
            // only by the code below.
            e.Handled = true;

            if (e.Key is Key.Back or Key.Delete)
            {
                // Clearing returns early, so the clamp to Minimum and Maximum is not applied to
                // the cleared text.
                ClearSegmentOfControl(control);
                return;
            }

            // A non-digit key leaves the text unchanged, but the text is still parsed, clamped and
            // reformatted below.
            var timeAsText = PutDigitIntoControl(control.Text, control.CurrentDateTimePart, e);
            var timeAsTimeSpan = ParseTimeOfDayStringWithRestriction(timeAsText, control.Minimum, control.Maximum);
            // Output always carries seconds; the clamp keeps the value between 00:00:00 and
            // 23:59:59, so two-digit hours suffice.
            control.Text = timeAsTimeSpan.ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// Sets only the selected segment to "00" and keeps the text in hh:mm or hh:mm:ss form. A
        /// missing hours or minutes segment counts as "00".
        /// </summary>
        private static void ClearSegmentOfControl(TimeSpanUpDown control)
        {
            // An empty text splits into one empty string, which becomes hours 00 and minutes 00.
            var splittedTextTime = control.Text.Split(':');

            var hours = string.IsNullOrEmpty(splittedTextTime[0]) ? Zeros : splittedTextTime[0];
            var minutes = splittedTextTime.Length >= 2 ? splittedTextTime[1] : Zeros;
            var seconds = string.Empty;
            if (splittedTextTime.Length >= 3)
            {
                seconds = splittedTextTime[2];
            }

            // Segments other than Hour24, Minute and Second leave the text as it was, apart from
            // filling in missing hours and minutes.
            switch (control.CurrentDateTimePart)
            {
                case DateTimePart.Hour24:
                    hours = Zeros;
                    break;
                case DateTimePart.Minute:
                    minutes = Zeros;
                    break;
                case DateTimePart.Second:
                    seconds = Zeros;
                    break;
            }

            // Seconds stay out unless the text had them or the Second segment was cleared, so
            // 12:30 with Hour24 selected becomes 00:30.
            if (string.IsNullOrEmpty(seconds))
            {
                control.Text = hours + ":" + minutes;
            }
            else
            {
                control.Text = $"{hours}:{minutes}:{seconds}";
            }
        }

        private static string PutDigitIntoControl(string timeAsText, DateTimePart timePart, KeyEventArgs e)
        {
            if (!isDigit(e.Key))
            {
                return timeAsText;
            }

            var key = KeyToDigit(e.Key);
            var splittedTextTime = timeAsText.Split(':');
            var hours = string.IsNullOrEmpty(splittedTextTime[0]) ? Zeros : splittedTextTime[0];
            var minutes = splittedTextTime.Length >= 2 ? splittedTextTime[1] : Zeros;
            var seconds = string.Empty;
            if (splittedTextTime.Length >= 3)
            {
                seconds = splittedTextTime[2];
            }

            switch (timePart)
            {
                case DateTimePart.Hour24:
                    hours = FillSegment(key, hours, timePart);
                    break;
                case DateTimePart.Minute:
                    minutes = FillSegment(key, minutes, timePart);
                    break;
                case DateTimePart.Second:
                    seconds = FillSegment(key, seconds, timePart);
                    break;
            }

            if (string.IsNullOrEmpty(seconds))
            {
                return hours + ":" + minutes;
            }

            return $"{hours}:{minutes}:{seconds}";
        }

        /// <summary>
        /// Appends the digit to the segment and keeps the number if it fits; otherwise the digit
        /// starts the segment anew. With limit 59, "01" plus 5 gives 015 = 15, and "15" plus 7
        /// gives 157, which is over 59, so the result is "07".
        /// </summary>
        private static string FillSegment(int enteredDigit, string segment, DateTimePart segmentType)
        {
            int maxSegmentValue;
            switch (segmentType)
            {
                case DateTimePart.Hour24:
                    maxSegmentValue = 23;
                    break;
                case DateTimePart.Hour12:
                    maxSegmentValue = 11;
                    break;
                case DateTimePart.Minute:
                case DateTimePart.Second:
                    maxSegmentValue = 59;
                    break;
                default:
                    throw new NotImplementedException("It must be dected on tests");
            }

            var segmentValue = int.Parse(segment + enteredDigit);
            int fixedSnippetnValue;
            if (segmentValue > maxSegmentValue)
            {
                fixedSnippetnValue = enteredDigit;
            }
            else
            {
                fixedSnippetnValue = segmentValue;
            }

            return FormatToTimeSegment(fixedSnippetnValue);
        }

        private static TimeSpan ParseTimeOfDayStringWithRestriction(string timeAsText, TimeSpan? minimum,
            TimeSpan? maximum)
        {
            var splittedTextTime = timeAsText.Split(':');
            // Text with fewer than two or more than three segments, or any segment that fails
            // int.Parse, returns TimeSpan.Zero directly.
            if (splittedTextTime.Length > 3 || (splittedTextTime.Length < 2))
            {
                return TimeSpan.Zero;
            }

            string hours = splittedTextTime[0];
            string minutes = splittedTextTime[1];
            string seconds = splittedTextTime.Length == 3 ? splittedTextTime[2] : "0";
            try
            {
                int hoursNumber = int.Parse(hours);
                int minutesNumber = int.Parse(minutes);
                int secondsNumber = int.Parse(seconds);

                // The limits use only the hours, minutes and seconds parts of Minimum and Maximum,
                // so any days part is ignored.
                var minimums = GetMinumums(minimum);
                var maximums = GetMaximums(maximum);

                // The whole time is clamped, not each component. With Maximum 10:30:00,
                // the text 09:45 stays 09:45.
                var totalSeconds = RestrictNumber(hoursNumber * 3600 + minutesNumber * 60 + secondsNumber,
                    minimums.Hours * 3600 + minimums.Minutes * 60 + minimums.Seconds,
                    maximums.Hours * 3600 + maximums.Minutes * 60 + maximums.Seconds);

                // For text 11:00 with Maximum 10:30:00, 39600 seconds exceeds 37800, and the
                // result is 10:30:00.
                return TimeSpan.FromSeconds(totalSeconds);
            }
            catch
            {
                return TimeSpan.Zero;
            }
        }

        private static (int Hours, int Minutes, int Seconds) GetMinumums(TimeSpan? minimum)
        {
            // TimeSpan.MinValue, like null, means no lower bound, that is, midnight.
            if (minimum == null || minimum == TimeSpan.MinValue)
            {
                return (0, 0, 0);
            }

            return (minimum.Value.Hours, minimum.Value.Minutes, minimum.Value.Seconds);
        }

        private static (int Hours, int Minutes, int Seconds) GetMaximums(TimeSpan? maximum)
        {
            // Null or TimeSpan.MaxValue makes the bound the last second of the day.
            if (maximum == null || maximum == TimeSpan.MaxValue)
            {
                return (23, 59, 59);
            }

            return (maximum.Value.Hours, maximum.Value.Minutes, maximum.Value.Seconds);
        }

        private static string FormatToTimeSegment(int segmentValue)
        {
            // Pads to two digits, so 7 becomes "07".
            return segmentValue.ToString().PadLeft(2, '0');
        }

        private static int RestrictNumber(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        /// <summary>
        /// Counts both the main-row digit keys and the numeric keypad digit keys.
        /// </summary>
        private static bool isDigit(Key key)
        {
            return isHipadDigit(key) || isNumpadDigit(key);
        }

        private static bool isHipadDigit(Key key)
        {
            var value = (int)key;
            var isHipadDigit = value >= (int)Key.D0 && value <= (int)Key.D9;
            return isHipadDigit;
        }

        private static bool isNumpadDigit(Key key)
        {
            var value = (int)key;
            var isNumpadDigit = value >= (int)Key.NumPad0 && value <= (int)Key.NumPad9;
            return isNumpadDigit;
        }

        private static int KeyToDigit(Key key)
        {
            var value = (int)key;
            if (isHipadDigit(key))
            {
                // WPF numbers Key.D0 as 34 and D1 to D9 consecutively, so D7 (41) gives 7.
                return value - 34;
            }

            if (isNumpadDigit(key))
            {
                // Key.NumPad0 is 74 in WPF, so NumPad3 (77) gives 3.
                return value - 74;
            }

            throw new ArgumentException();
        }
    }
}
