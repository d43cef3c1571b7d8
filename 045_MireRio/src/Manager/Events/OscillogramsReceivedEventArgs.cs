/*
 * Event data carrying the contents of received oscillograms. The constructor stores the given list
 * as is, with no copy or null check.
 */
using System;
using System.Collections.Generic;
using Valnevia.Oscillograms;

namespace MireRio.Manager.Events
{
    public class OscillogramsReceivedEventArgs : EventArgs
    {
        public OscillogramsReceivedEventArgs(IReadOnlyList<OscillogramContent> oscillograms)
        {
            Oscillograms = oscillograms;
        }

        public IReadOnlyList<OscillogramContent> Oscillograms { get; }
    }
}
