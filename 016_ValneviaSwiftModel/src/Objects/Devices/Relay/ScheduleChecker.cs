using System;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    /// Time arithmetic of the relay schedule converter (the schedule checker of the data part has
    /// no such helper).
    /// </summary>
    internal static class ScheduleChecker
    {
        /// <summary>
        /// The moment of <paramref name="time"/> on the day that starts at <paramref name="from"/>:
        /// a time before <paramref name="from"/> falls on the next day, so that windows crossing
        /// midnight keep their length (22:00 from 20:00 is 2 hours later, 06:00 is 10 hours later).
        /// </summary>
        public static DateTime ToDateTime(TimeSpan time, TimeSpan from)
        {
            var day = DateTime.MinValue.Date;
            return time < from ? day.AddDays(1).Add(time) : day.Add(time);
        }
    }
}
