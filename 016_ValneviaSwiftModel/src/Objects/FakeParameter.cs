/*
 * A parameter whose Value is kept in a local field rather than written through the base parameter;
 * every assignment raises FakeChange.
 */
using System;
using Grid;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects
{
    /// <summary>
    /// Ложный объект, используется для отображения в компонентах SWIFT информации следующего вида: Текущие сутки/Предыдущие сутки\N
    /// </summary>
    public class FakeParameter : Parameter
    {
        private object _value;

        public event EventHandler FakeChange;

        internal FakeParameter(Device device, IPropertyBase sourceProperty)
            : base(device, sourceProperty)
        {
        }

        public object Value
        {
            get
            {
                return _value;
            }

            set
            {
                // No equality check is made: assigning the same value again still raises
                // FakeChange.
                _value = value;
                RaiseFakeChanged();
            }
        }

        public string Name => Definition.Description;

        private void RaiseFakeChanged()
        {
            if (FakeChange != null)
                EventArgExtensions.Raise(new EventArgs(), this, ref FakeChange);
        }
    }
}
