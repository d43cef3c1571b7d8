/*
 * Spin box for an integer CurrentValue limited to a list of ValueRange intervals. The up and down
 * buttons step by one and wrap across gaps and ends. The text box shows the number's mapped string
 * when one exists, otherwise the number itself. Setting Ranges sorts them and merges their
 * number-to-string maps. Leaving the text box parses the text as a mapped string or an integer,
 * and falls back to the value held when focus arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Valnevia.Controls.ViewModel;

namespace Valnevia.Controls {
    /// <summary>
    /// Interaction logic for NumericUpDownRange.xaml
    /// </summary>
    public partial class NumericUpDownRange : UserControl {
        public NumericUpDownRange() {
            InitializeComponent();
            // IsEnabled is read only here. Later changes to it do not update the text box or the
            // buttons in the shown code.
            this.textBox1.IsEnabled = IsEnabled;
            this.textBox1.IsReadOnly = !IsEnabled;
            if (!IsEnabled) {
                btnUp.Visibility = btnDown.Visibility = Visibility.Collapsed;
            }
            // Starts empty so that SetTextBox and the lost-focus handler work before any Ranges
            // are bound.
            this._valueDictionary = new Dictionary<Int32, String>();
        }

        public static readonly DependencyProperty RangesProperty = DependencyProperty.Register("Ranges", typeof(IEnumerable<ValueRange>), typeof(NumericUpDownRange), new PropertyMetadata(OnRangesBinding));

        public IEnumerable<ValueRange> Ranges {
            get => (IEnumerable<ValueRange>)this.GetValue(RangesProperty);
            set => SetValue(RangesProperty, value);
        }

        /// <summary>
        /// The coerce callback runs on every set, even when the value is unchanged, so reassigning
        /// the same number still rewrites the text box. The changed callback runs only on a real
        /// change.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(Int32), typeof(NumericUpDownRange), new FrameworkPropertyMetadata(0, OnCurrentValueChanged, OnValueChanged) { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        Dictionary<Int32, String> _valueDictionary;
        public Int32 CurrentValue {
            get => (Int32)this.GetValue(CurrentValueProperty);
            set => this.SetValue(CurrentValueProperty, value);
        }

        private void OnUpClick(Object sender, RoutedEventArgs e) {
            FocusedOnTextBoxIfNever();
            CurrentValue = IsCurrentValueValidAndCorrectItIfNeed(CurrentValue + Step);
        }

        private void OnDownClick(Object sender, RoutedEventArgs e) {
            FocusedOnTextBoxIfNever();
            CurrentValue = IsCurrentValueValidAndCorrectItIfNeed(CurrentValue - Step);
        }

        private void SetTextBox() {
            // A number with a mapped string shows that string. Any other number shows its decimal
            // digits.
            var isContain = (_valueDictionary.TryGetValue(CurrentValue, out var id) ? id : null);
            this.textBox1.Text = isContain ?? CurrentValue.ToString();
        }

        private void FocusedOnTextBoxIfNever() {
            if (!textBox1.IsFocused)
                textBox1.Focus();
        }

        /// <summary>
        /// A value inside a range is kept. Otherwise it wraps to the nearest range edge in the
        /// direction of travel. With ranges 1–5 and 10–15: 16 gives 1, 0 gives 15, 7 reached from 8
        /// gives 5, and 6 reached from 5 gives 10. Ranges are sorted first. An empty list throws
        /// on Last().
        /// </summary>
        private int IsCurrentValueValidAndCorrectItIfNeed(int nextCurrentValue) {
            // Without Ranges, any integer is accepted as is.
            if (_sortedRanges == null)
                return nextCurrentValue;
            if (!(_sortedRanges.Any((r) => r.IsBelongRange(nextCurrentValue)))) {
                // Direction is judged against the current CurrentValue. A typed 7 with the value
                // at 8 becomes 5, and with the value at 3 becomes 10.
                if (nextCurrentValue > _sortedRanges.Last().To)
                    nextCurrentValue = _sortedRanges.First().From;
                else if (nextCurrentValue < _sortedRanges.First().From)
                    nextCurrentValue = _sortedRanges.Last().To;
                else if (nextCurrentValue < this.CurrentValue)
                    nextCurrentValue = _sortedRanges.TakeWhile(x => nextCurrentValue > x.From).Last().To;
                else
                    nextCurrentValue = _sortedRanges.SkipWhile(x => nextCurrentValue > x.To).First().From;
            }
            return nextCurrentValue;
        }

        private static void OnCurrentValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
            (d as NumericUpDownRange).SetTextBox();
        }

        /// <summary>
        /// The order matters. Ranges are sorted before validation can use them, and the maps are
        /// merged before the text is refreshed, so a newly mapped string appears at once.
        /// </summary>
        private static void OnRangesBinding(DependencyObject d, DependencyPropertyChangedEventArgs args) {
            (d as NumericUpDownRange).SortAscRanges();
            (d as NumericUpDownRange).UnionAllStringFromValueDictionaries();
            (d as NumericUpDownRange).SetTextBox();
        }

        private List<ValueRange> _sortedRanges;

        private void SortAscRanges() {
            // Sorting by To alone matches sorting by From only while ranges do not overlap. A null
            // Ranges leaves the value unconstrained.
            _sortedRanges = this.Ranges?.OrderBy(x => x.To).ToList();
        }

        private void UnionAllStringFromValueDictionaries() {
            // ToDictionary throws if two ranges map the same number. A null Ranges gives an empty
            // map.
            _valueDictionary = this.Ranges?.Select(x => x.StringValueFromNumber).SelectMany(dict => dict).ToDictionary(pair => pair.Key, pair => pair.Value) ?? new Dictionary<Int32, String>();
        }

        private static Object OnValueChanged(DependencyObject d, Object baseValue) {
            (d as NumericUpDownRange).SetTextBox();
            return baseValue;
        }

        private const Int32 Step = 1;

        int _oldCurrentValue;
        /// <summary>
        /// Saved so that unparsable text can be rolled back when focus leaves.
        /// </summary>
        private void TextBox1GotFocus(Object sender, RoutedEventArgs e) {
            this._oldCurrentValue = CurrentValue;
        }

        private void TextBox1LostFocus(Object sender, RoutedEventArgs e) {
            // A mapped string is matched first. If several numbers share it, the first pair found
            // wins. Otherwise an integer is range-corrected, and anything else restores the saved
            // value. Setting CurrentValue rewrites the text through the coerce callback.
            if (_valueDictionary.Values.Contains(this.textBox1.Text))
                CurrentValue = _valueDictionary.FirstOrDefault(x => x.Value == textBox1.Text).Key;
            else
                if (Int32.TryParse(this.textBox1.Text, out int intResult))
                CurrentValue = IsCurrentValueValidAndCorrectItIfNeed(intResult);
            else
                CurrentValue = _oldCurrentValue;
            // Keeps the saved value current for the next failed edit, even if focus does not pass
            // through GotFocus again.
            this._oldCurrentValue = CurrentValue;
        }
    }
}
