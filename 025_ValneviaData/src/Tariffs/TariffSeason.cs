/*
 * A named season with a start time and a week; only code in the same assembly can set Week.
 */
using System;
using System.Xml.Serialization;

namespace Valnevia.Data.Tariffs
{    
    public class TariffSeason
    {
        public string Name { get; set; }

        public DateTime StartTime { get; set; }

        public TariffWeek Week { get; internal set; }
    }
}
