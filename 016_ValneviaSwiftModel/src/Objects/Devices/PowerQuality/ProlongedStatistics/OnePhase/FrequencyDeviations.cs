/*
 * Derives frequency-deviation figures from the records of a prolonged statistics event log:
 * single-record 95% values, maxima across records, and Time_1 or Time_2 shares as percentages.
 * Every getter copies the log's current records into an array and recomputes on each read. When
 * the log reports a change, this object raises its own Changed.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase
{
    public class FrequencyDeviations
    {
        private readonly ProlongedStatisticsEventLog _events;

        internal FrequencyDeviations(ProlongedStatisticsEventLog events)
        {
            _events = events ?? throw new ArgumentNullException("events");
            events.Changed += OnEventsChanged;
        }

        public double Fv
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Defined only when the log holds exactly one record; zero or several records give
                // NaN rather than picking one, and Fn follows the same rule for the FMinus item.
                return events.Length != 1 ? double.NaN: events[0].FPlus.ValueOf95Percent;
            }
        }

        public double Fn
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length != 1 ? double.NaN: events[0].FMinus.ValueOf95Percent;
            }
        }

        #region IEDC_Max_Res
        public double Fnb
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // The empty check is needed because Enumerable.Max throws
                // InvalidOperationException on an empty sequence; otherwise this is the largest
                // FPlus daily maximum over all records.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.FPlus.MaxValueInDay).Max();
            }
        }

        public double Fnm
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.FMinus.MaxValueInDay).Max();
            }
        }

        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T1
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_1 of both items summed over all records, times 100, over the summed Time_4
                // minus Time_3 span of the FMinus item alone; e.g. Time_1 of 30 and 12 in one
                // record with a span of 1440 gives 4200/1440 ≈ 2.92. A zero span total gives
                // infinity or NaN.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.FPlus.Time_1+r.FMinus.Time_1).Sum() * 100.0 / events.Select(r=> r.FMinus.Time_4-r.FMinus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T2
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same ratio as T1 with Time_2 in the numerator; the span still comes only from
                // FMinus.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.FPlus.Time_2+r.FMinus.Time_2).Sum() * 100.0 / events.Select(r=> r.FMinus.Time_4-r.FMinus.Time_3).Sum();
            }
        }
        #endregion

        public event EventHandler<TypedEventArgs<FrequencyDeviations>> Changed;

        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            if (Changed != null) new TypedEventArgs<FrequencyDeviations>(this).Raise(this, ref Changed);
        }
    }
}
