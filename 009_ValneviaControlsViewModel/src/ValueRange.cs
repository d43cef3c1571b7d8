/*
 * Describes an inclusive integer range with optional text labels for numbers inside it; With adds
 * a label and returns the same instance so calls can chain.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;

namespace Valnevia.Controls.ViewModel
{
    public class ValueRange : ObservableObject
    {
        public ValueRange(int from, int to)
        {
            // Equal bounds are allowed and give a one-number range.
            if (from > to)
                throw new ArgumentException(nameof(from));

            From = from;
            To = to;

            StringValueFromNumber= new Dictionary<int, string>();
        }

        public int From { get; }
        public int To { get; }

        public Dictionary<int, string> StringValueFromNumber { get; }

        public bool IsBelongRange(int value)
        {
            if(value >= From && value <= To)
                return true;

            return false;
        }

        public ValueRange With(int key, string value)
        {
            // A key outside From..To is silently skipped, and Add throws for a key already
            // labelled.
            if(IsBelongRange(key))
            {
                StringValueFromNumber.Add(key, value);
            }

            return this;
        }
    }
}
