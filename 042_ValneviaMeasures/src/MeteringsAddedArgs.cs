/*
 * Event payload carrying a batch of meterings; the list is stored as given, without copying or a
 * null check.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Measures
{
    public class MeteringsAddedArgs : EventArgs
    {
        public MeteringsAddedArgs(IReadOnlyList<Metering> meterings)
        {
            Meterings = meterings;
        }

        public IReadOnlyList<Metering> Meterings { get; }
    }
}
