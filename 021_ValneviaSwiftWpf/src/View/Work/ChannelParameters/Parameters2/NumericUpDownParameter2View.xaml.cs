/*
 * Implements an up/down editor for an int Value, bound two-way and updated on every change. The
 * allowed values come from the ordered ranges of the data context's parameter source. A value
 * inside a single range is shown as that range's Description instead of a number. Typing either
 * parses a number or matches a description. The buttons step by one inside a range, jump to the
 * neighbouring range's boundary, and wrap around at the ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Base.Parameters2;
using Valnevia.Swift.Wpf.Helpers;
using ParameterRange = Valnevia.Swift.Model.Objects.NewParameter.Parameter2Additions.Range;

namespace Valnevia.Swift.Wpf.View.Work.ChannelParameters.Parameters2
{
    public partial class NumericUpDownParameter2View
    {
        private readonly TextBox _textBox;
        private readonly Button _buttonUp;
        private readonly Button _buttonDown;

        /// <summary>
        /// Both lists stay empty until the DataContext is an IParameter2ViewModel. The single-range
        /// subset is used to match descriptions.
        /// </summary>
        private IReadOnlyList<ParameterRange> _ranges = Array.Empty<ParameterRange>();
        private IReadOnlyList<ParameterRange> _singleRanges = Array.Empty<ParameterRange>();

        public NumericUpDownParameter2View()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            // Depends on markup order: the first TextBox, the first Button as up, and the second
            // Button as down.
            _textBox = UIHelper.FindLogicalChildren<TextBox>(this).First();
            _buttonUp = UIHelper.FindLogicalChildren<Button>(this).First();
            _buttonDown = UIHelper.FindLogicalChildren<Button>(this).Skip(1).First();
            _textBox.TextChanged += OnTextChanged;
            _buttonUp.Click += OnButtonUpClick;
            _buttonDown.Click += OnButtonDownClick;
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext leaves the previously loaded ranges in place.
            if (DataContext is IParameter2ViewModel viewModel)
            {
                _ranges = viewModel.Source.Additions.Ranges;
                _singleRanges = _ranges.Where(x => x.IsSingle).ToArray();
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (NumericUpDownParameter2View)d;
            // Setting Text raises OnTextChanged, which writes the same value back. WPF does not
            // re-run this callback when the value is unchanged.
            if (!view.TryGetCurrentRange(view.Value, out ParameterRange range) || !range.IsSingle)
            {
                view._textBox.Text = view.Value.ToString();
                return;
            }

            view._textBox.Text = range.Description;
        }

        private bool TryGetCurrentRange(int value, [MaybeNullWhen(false)] out ParameterRange range)
        {
            // When ranges overlap, the first match in list order wins.
            range = _ranges.FirstOrDefault(x => x.Contains(value));
            return range != null;
        }

        private void OnButtonDownClick(object sender, RoutedEventArgs e)
        {
            int value = Value;
            // Example with ranges [1..5] and a single range [10..10]. From 10, 9 is in no range,
            // so the reverse walk finds the current range and then the previous one, giving 5.
            // From 1, no previous range exists, so the value wraps to the last range's Max, 10.
            int valueMinusOne = value - 1;
            if (_ranges.Any(x => x.Contains(valueMinusOne)))
            {
                Value = valueMinusOne;
                return;
            }

            bool currentFound = false;
            ParameterRange previousRange = null;
            // Walking backwards, the entry reached right after the current range is the one before
            // it in list order.
            for (int i = _ranges.Count - 1; i >= 0; i--)
            {
                if (currentFound)
                {
                    previousRange = _ranges[i];
                    break;
                }

                if (_ranges[i].Contains(value))
                {
                    currentFound = true;
                }
            }

            if (previousRange != null)
            {
                Value = previousRange.Max;
                return;
            }

            // Also reached when the current value is in no range, since currentFound never becomes
            // true.
            Value = _ranges[_ranges.Count - 1].Max;
        }

        private void OnButtonUpClick(object sender, RoutedEventArgs e)
        {
            int value = Value;
            // With the ranges above, 5 steps to 10, the next range's Min, and 10 wraps to the
            // first range's Min, 1.
            int valuePlusOne = value + 1;
            if (_ranges.Any(x => x.Contains(valuePlusOne)))
            {
                Value = valuePlusOne;
                return;
            }

            bool currentFound = false;
            ParameterRange nextRange = null;
            for (int i = 0; i < _ranges.Count; i++)
            {
                if (currentFound)
                {
                    nextRange = _ranges[i];
                    break;
                }

                if (_ranges[i].Contains(value))
                {
                    currentFound = true;
                }
            }

            if (nextRange != null)
            {
                Value = nextRange.Min;
                return;
            }

            Value = _ranges[0].Min;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any parsable integer is written straight to Value.
            if (int.TryParse(_textBox.Text, out int parsedValue))
            {
                Value = parsedValue;
                return;
            }

            // A matching description selects that single range's Min. The check below skips the
            // write when it is already current.
            ParameterRange singleRange = _singleRanges.FirstOrDefault(x => x.Description == _textBox.Text);
            if (singleRange != null)
            {
                if (singleRange.Min == Value)
                {
                    return;
                }

                Value = singleRange.Min;
                return;
            }

            // Text that is neither a number nor a description is replaced with the current value's
            // number.
            _textBox.Text = Value.ToString();
        }
    }
}
