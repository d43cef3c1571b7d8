/*
 * Clock readings for the report as text, from device and system time to zone transition; strings
 * start null, since no dash fill runs.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO
{
    public class TimeData
    {
        public string ?DeviceTime
        {
            get; set;
        }

        public string ?SystemTime
        {
            get; set;
        }

        public string ?TimeDifference
        {
            get; set;
        }

        public string ?TimeZone
        {
            get; set;
        }

        public string ?TimeZoneTransition
        {
            get; set;
        }
    }
}
