/*
 * Event data carrying basic info on detected oscillograms. The list is stored as given, with no
 * copy or null check.
 */
using System;
using System.Collections.Generic;
using Valnevia.Oscillograms;

namespace MireRio.Manager.Events
{
    public class OscillogramsDetectedEventArgs : EventArgs
    {
        public OscillogramsDetectedEventArgs(IReadOnlyList<OscillogramBasicInfo> oscillograms) 
        {
            Oscillograms = oscillograms;
        }

        public IReadOnlyList<OscillogramBasicInfo> Oscillograms { get; }
    }
}
