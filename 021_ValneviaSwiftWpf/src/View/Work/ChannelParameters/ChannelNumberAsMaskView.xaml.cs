/*
 * Shows a two-way bound channel number as one checked radio button. A change to Value checks the
 * button at index Value minus 11, and clears all buttons when the number falls outside 11 to 26.
 * Checking a button reads the number from its Content, writes it to Value, and unchecks the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters
{
    public partial class ChannelNumberAsMaskView
    {
        private const int FirstChannelNumber = 11;
        private const int LastChannelNumber = 26;

        private readonly IReadOnlyList<RadioButton> _radioButtons;

        public ChannelNumberAsMaskView()
        {
            InitializeComponent();
            // Collected once, after the markup is loaded. The index mapping in OnValueChanged
            // assumes these buttons come in logical order starting at channel 11.
            _radioButtons = UIHelper.FindLogicalChildren<RadioButton>(this).ToArray();
            foreach (RadioButton radioButton in _radioButtons)
            {
                radioButton.Checked += Radio_Checked;
            }
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ChannelNumberAsMaskView view)
            {
                return;
            }

            // Numbers below the first channel, such as 0 or 5, clear the selection instead of
            // indexing.
            if (view.Value == 0 || view.Value < FirstChannelNumber)
            {
                view.UncheckAll();
                return;
            }

            // For example, Value 15 gives index 4, the fifth button, and 26 gives 15. A value of
            // 27 gives 16, which exceeds 15 and clears the selection.
            int index = view.Value - FirstChannelNumber;
            if (index > LastChannelNumber - FirstChannelNumber)
            {
                view.UncheckAll();
                return;
            }

            // This raises Radio_Checked. Because the button's Content already equals Value, it
            // does not write back and only unchecks the other buttons.
            view._radioButtons[index].IsChecked = true;
        }

        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            // Content must convert to an integer. Convert.ToInt32 throws on non-numeric text.
            int channelNumber = Convert.ToInt32(((RadioButton)sender).Content);
            if (channelNumber != Value)
            {
                Value = channelNumber;
            }

            // Unchecks every other button in code, so this handler leaves only the sender checked.
            foreach (RadioButton radioButton in _radioButtons)
            {
                if (radioButton != sender)
                {
                    radioButton.IsChecked = false;
                }
            }
        }

        private void UncheckAll()
        {
            foreach (RadioButton radioButton in _radioButtons)
            {
                // Only buttons that are currently checked are changed, so unchecked ones are not
                // set again.
                if (radioButton.IsChecked.GetValueOrDefault())
                {
                    radioButton.IsChecked = false;
                }
            }
        }
    }
}
