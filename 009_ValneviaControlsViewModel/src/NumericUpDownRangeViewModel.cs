/*
 * Holds a named integer and its ranges for binding. Setting Value notifies bindings, then raises
 * ValueChangedByUser; UpdateValue changes the same field and notifies Value without raising that
 * event, so updates made in code are not reported as user changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valnevia.Controls.ViewModel
{
    public class NumericUpDownRangeViewModel : ObservableObject
    {
        public NumericUpDownRangeViewModel(string name, IEnumerable<ValueRange> ranges)
        {
            Name = name;
            Ranges = new ObservableCollection<ValueRange>(ranges);
        }

        public string Name { get; }

        public ObservableCollection<ValueRange> Ranges { get; }

        private int _value;
        public int Value { get => _value;
            set
            {
                // SetProperty returns false when the number is unchanged, so assigning the same
                // value raises no event.
                if (SetProperty(ref _value, value))
                {
                    ValueChangedByUser?.Invoke(this, _value);
                }
            }
        }

        public event EventHandler<int>? ValueChangedByUser;

        public void UpdateValue(int newValue)
        {
            SetProperty(ref _value, newValue, nameof(Value));
        }
    }
}
