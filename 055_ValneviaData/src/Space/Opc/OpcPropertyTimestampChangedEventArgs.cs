/*
 * Timestamp change notification. The old timestamp is stored, while NewTimestamp reads the
 * property when accessed and so shows any later change.
 */
using System;

namespace Valnevia.Data.Space.Opc
{
    public class OpcPropertyTimestampChangedEventArgs : EventArgs
    {
        public IOpcProperty Property { get; }
        public DateTime OldTimestamp { get; }
        public DateTime NewTimestamp => Property.Timestamp;

        public OpcPropertyTimestampChangedEventArgs(IOpcProperty property, DateTime oldTimestamp)
        {
            Property = property;
            OldTimestamp = oldTimestamp;
        }
    }
}
