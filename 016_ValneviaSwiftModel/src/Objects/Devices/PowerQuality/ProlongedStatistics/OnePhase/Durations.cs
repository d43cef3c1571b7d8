/*
 * Sums the UuMinus MeasuringTime and MarkedTime of every record in the prolonged statistics event
 * log, and gives the marked total as a percentage of the measured total. Values are recomputed
 * from the log on each read. A change reported by the log makes this object raise its own Changed.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase
{
    public class Durations
    {
        private readonly ProlongedStatisticsEventLog _events;

        internal Durations(ProlongedStatisticsEventLog events)
        {
            _events = events ?? throw new ArgumentNullException("events");
            events.Changed += OnEventsChanged;
        }


        public int Measuring
        {
            get
            {
                var events = _events.Records().ToArray();

                // Enumerable.Sum over int is checked, so a total past int.MaxValue throws
                // OverflowException; an empty log gives 0.
                return events.Length == 0 ? 0 : events.Select(r => r.UuMinus.MeasuringTime).Sum();
            }
        }

        public int MarkedData
        {
            get
            {
                var events = _events.Records().ToArray();

                return events.Length == 0 ? 0 : events.Select(r => r.UuMinus.MarkedTime).Sum();
            }
        }

        /// <summary>
        /// Double division, so a zero Measuring gives NaN when MarkedData is also 0 and positive
        /// infinity otherwise, with no exception; e.g. 90 marked of 1440 measured gives 6.25.
        /// </summary>
        public double MarkedDataRelativeDuration => MarkedData * 100.0 / Measuring;


        public event EventHandler<TypedEventArgs<Durations>> Changed;

        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            if (Changed != null) new TypedEventArgs<Durations>(this).Raise(this, ref Changed);
        }
    }
}
