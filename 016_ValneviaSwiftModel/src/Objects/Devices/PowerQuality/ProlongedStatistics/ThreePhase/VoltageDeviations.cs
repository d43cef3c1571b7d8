/*
 * Computes three-phase voltage deviation figures from the records of a prolonged statistics event
 * log. For each of Ua, Ub and Uc it gives the largest daily maximum of the minus and plus items,
 * and the Time_2 share as a percentage. Each getter copies the log's current records into an array
 * and recomputes, so nothing is cached. A change reported by the log makes this object raise its
 * own Changed.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
    public class
        VoltageDeviations
    {
        private readonly ProlongedStatisticsEventLog _events;

        /// <summary>
        /// A null log throws ArgumentNullException; the subscription keeps this object reachable
        /// from the log for as long as the log lives.
        /// </summary>
        internal VoltageDeviations(ProlongedStatisticsEventLog events)
        {
            _events = events ?? throw new ArgumentNullException("events");
            events.Changed += OnEventsChanged;            
        }

        #region IEDC_MAX_VALUE
        public double
            UaNegative
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // An empty log yields NaN because Enumerable.Max throws on an empty sequence; e.g.
                // daily maxima of 3.1 and 4.7 in two records give 4.7.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UaMinus.MaxValueInDay).Max();
            }
        }

        public double
            UaPositive
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UaPlus.MaxValueInDay).Max();
            }
        }
        #endregion

        #region IEDC_MAX_VALUE
        public double
            UbNegative
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbMinus.MaxValueInDay).Max();
            }
        }

        public double
            UbPositive
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbPlus.MaxValueInDay).Max();
            }
        }
        #endregion

        #region IEDC_MAX_VALUE
        
        public double
            UcNegative
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcMinus.MaxValueInDay).Max();
            }
        }

        public double
            UcPositive
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcPlus.MaxValueInDay).Max();
            }
        }
        #endregion

        #region IEDC_MIN_TIME
        public double T2a
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_2 of the UaMinus and UaPlus items summed over all records, times 100, over
                // the summed Time_4 minus Time_3 of UaMinus alone; e.g. 20 and 16 against a span
                // of 1440 give 3600/1440 = 2.5. A zero span total gives infinity or NaN rather
                // than an exception.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UaMinus.Time_2 + r.UaPlus.Time_2).Sum() * 100.0 / events.Select(r=> r.UaMinus.Time_4-r.UaMinus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_MIN_TIME
        public double T2b
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same ratio for the Ub items.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbMinus.Time_2+r.UbPlus.Time_2).Sum() * 100.0 / events.Select(r=> r.UbMinus.Time_4-r.UbMinus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_MIN_TIME
        public double T2c
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same ratio for the Uc items; all three take the span only from the minus item.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcMinus.Time_2+r.UcPlus.Time_2).Sum() * 100.0 / events.Select(r=> r.UcMinus.Time_4-r.UcMinus.Time_3).Sum();
            }
        }
        #endregion



        public event EventHandler<TypedEventArgs<VoltageDeviations>> Changed;
        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            // Raise is reached only when there are subscribers; the log's event args are not
            // passed on, only this instance.
            if (Changed != null) new TypedEventArgs<VoltageDeviations>(this).Raise(this, ref Changed);
        }


    }
}
