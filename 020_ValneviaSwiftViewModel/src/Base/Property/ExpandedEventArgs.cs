using System;

namespace Valnevia.Swift.ViewModel.Base.Property
{
    /// <summary>
    /// A property group was expanded (true) or collapsed (false).
    /// </summary>
    public class ExpandedEventArgs : EventArgs
    {
        public ExpandedEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }
}
