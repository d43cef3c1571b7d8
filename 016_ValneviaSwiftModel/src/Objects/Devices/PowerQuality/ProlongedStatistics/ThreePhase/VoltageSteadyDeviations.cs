/*
 * Computes steady voltage deviation figures for the Uau, Ubu, Ucu and U1u item pairs of the
 * prolonged statistics records. Per pair it gives the 95% values of the plus and minus items,
 * defined only for a single record. It also gives the largest daily maxima across records, and
 * Time_1 and Time_2 shares as percentages. Every getter re-reads the log's records into an array.
 * A change reported by the log makes this object raise its own Changed so consumers can re-read.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
    public class
        VoltageSteadyDeviations
    {
        private readonly ProlongedStatisticsEventLog _events;

        internal VoltageSteadyDeviations(ProlongedStatisticsEventLog events)
        {
            // A null log throws here, before the subscription line, so no handler is attached for
            // a constructor that failed.
            _events = events ?? throw new ArgumentNullException("events");
            events.Changed += OnEventsChanged;
        }

        #region IEDC_Procetures

        public double Uav
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Exactly one record is required; an empty log or one with several records gives
                // NaN instead of choosing among them, and Uan follows the same rule for the minus
                // item.
                return events.Length != 1 ? double.NaN: events[0].UauPlus.ValueOf95Percent;
            }
        }

        public double Uan
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length != 1 ? double.NaN: events[0].UauMinus.ValueOf95Percent;
            }
        }

        #endregion

        #region IEDC_Max_Res
        public double Uanb
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // NaN on an empty log guards Enumerable.Max, which throws
                // InvalidOperationException for an empty sequence; otherwise this is the largest
                // plus-item daily maximum, e.g. 2.4, 5.0 and 3.3 give 5.0.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UauPlus.MaxValueInDay).Max();
            }
        }

        public double Uanm
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UauMinus.MaxValueInDay).Max();
            }
        }

        #endregion

        #region IEDC_Procetures

        public double Ubv
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same single-record rule as Uav, applied to the Ubu plus item.
                return events.Length != 1 ? double.NaN: events[0].UbuPlus.ValueOf95Percent;
            }
        }

        public double Ubn
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length != 1 ? double.NaN: events[0].UbuMinus.ValueOf95Percent;
            }
        }

        #endregion

        #region IEDC_Max_Res

        public double Ubnb
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Largest daily maximum of the Ubu plus item across records; Ubnm does the same
                // for the minus item.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbuPlus.MaxValueInDay).Max();
            }
        }
        public double Ubnm
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbuMinus.MaxValueInDay).Max();
            }
        }

        #endregion

        #region IEDC_Procetures
        public double Ucv
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Single-record 95% value for Ucu, NaN for any other record count.
                return events.Length != 1 ? double.NaN: events[0].UcuPlus.ValueOf95Percent;
            }
        }

        public double Ucn
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length != 1 ? double.NaN: events[0].UcuMinus.ValueOf95Percent;
            }
        }

        #endregion

        #region IEDC_Max_Res
        public double Ucnb
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Largest daily maximum of the Ucu plus item, NaN when the log is empty.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcuPlus.MaxValueInDay).Max();
            }
        }
        public double Ucnm
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcuMinus.MaxValueInDay).Max();
            }
        }

        #endregion

        #region IEDC_Procetures
        public double U1v
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Single-record 95% value for the U1u plus item; U1n reads the minus item under
                // the same rule.
                return events.Length != 1 ? double.NaN: events[0].U1uPlus.ValueOf95Percent;
            }
        }

        public double U1n
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length != 1 ? double.NaN: events[0].U1uMinus.ValueOf95Percent;
            }
        }

        #endregion

        #region IEDC_Max_Res
        public double U1nb
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Largest daily maximum of the U1u plus item across records; U1nm covers the minus
                // item.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.U1uPlus.MaxValueInDay).Max();
            }
        }
        public double U1nm
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                return events.Length == 0 ? double.NaN: events.Select(r=> r.U1uMinus.MaxValueInDay).Max();
            }
        }

        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T1a
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_1 of both Uau items summed over all records, times 100, over the summed
                // Time_4 minus Time_3 of the plus item. VoltageDeviations takes its span from the
                // minus item, but here the span comes from the plus item. E.g. Time_1 of 6 and 3
                // in one record with a span of 1440 gives 900/1440 = 0.625. A zero span total
                // gives infinity or NaN, not an exception.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UauPlus.Time_1+r.UauMinus.Time_1).Sum() * 100.0 / events.Select(r=> r.UauPlus.Time_4-r.UauPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T1b
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same Time_1 share for the Ubu items, with the span taken from the Ubu plus item.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbuPlus.Time_1+r.UbuMinus.Time_1).Sum() * 100.0 / events.Select(r=> r.UbuPlus.Time_4-r.UbuPlus.Time_3).Sum();                
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T1c
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same Time_1 share for the Ucu items.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcuPlus.Time_1+r.UcuMinus.Time_1).Sum() * 100.0 / events.Select(r=> r.UcuPlus.Time_4-r.UcuPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T11
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Same Time_1 share for the U1u items.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.U1uPlus.Time_1+r.U1uMinus.Time_1).Sum() * 100.0 / events.Select(r=> r.U1uPlus.Time_4-r.U1uPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T2a
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_2 counterpart of T1a: same plus-item span denominator, with Time_2 of both
                // Uau items in the numerator.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UauPlus.Time_2+r.UauMinus.Time_2).Sum() * 100.0 / events.Select(r=> r.UauPlus.Time_4-r.UauPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T2b
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_2 share for the Ubu items.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UbuPlus.Time_2+r.UbuMinus.Time_2).Sum() * 100.0 / events.Select(r=> r.UbuPlus.Time_4-r.UbuPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T2c
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_2 share for the Ucu items.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.UcuPlus.Time_2+r.UcuMinus.Time_2).Sum() * 100.0 / events.Select(r=> r.UcuPlus.Time_4-r.UcuPlus.Time_3).Sum();
            }
        }
        #endregion

        #region IEDC_Min_Time_Max_Pl
        public double T21
        {
            get
            {
                var events = _events.Records().ToArray();
                    
                // Time_2 share for the U1u items; like every ratio here, both sums run over the
                // same array snapshot, so numerator and denominator see the same set of records.
                return events.Length == 0 ? double.NaN: events.Select(r=> r.U1uPlus.Time_2+r.U1uMinus.Time_2).Sum() * 100.0 / events.Select(r=> r.U1uPlus.Time_4-r.U1uPlus.Time_3).Sum();
            }
        }
        #endregion

        public event EventHandler<TypedEventArgs<VoltageSteadyDeviations>> Changed;
        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            // Only this instance goes into the new args and the incoming log args are dropped, so
            // handlers must re-query the properties to see what changed.
            if (Changed != null) new TypedEventArgs<VoltageSteadyDeviations>(this).Raise(this, ref Changed);
        }


    }
}
