/*
 * Quality change notification. The old quality is stored, while NewQuality reads the property when
 * accessed and so reflects any later change.
 */
using System;

namespace Valnevia.Data.Space.Opc
{
    public class OpcPropertyQualityChangedEventArgs : EventArgs
    {
        public IOpcProperty Property { get; }
        public Quality OldQuality { get; }
        public Quality NewQuality => Property.Quality;

        public OpcPropertyQualityChangedEventArgs(IOpcProperty property, Quality oldQuality)
        {
            Property = property;
            OldQuality = oldQuality;
        }
    }
}
