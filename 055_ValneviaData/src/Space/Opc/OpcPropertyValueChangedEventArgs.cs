/*
 * Value change notification. The old value is stored, while NewValue reads the property when
 * accessed and so shows any later change.
 */
using System;

namespace Valnevia.Data.Space.Opc
{
    public class OpcPropertyValueChangedEventArgs : EventArgs
    {
        public OpcPropertyValueChangedEventArgs(IOpcProperty property, object oldValue)
        {
            Property = property;
            OldValue = oldValue;
        }

        public IOpcProperty Property { get; }
        public object OldValue { get; }
        public object NewValue => Property.Value;
    }
}
