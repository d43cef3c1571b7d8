/*
 * Derives voltage deviation indicators from the records of a prolonged statistics log. Each
 * property re-reads the records on every access and returns NaN when the record set does not fit
 * its rule. These classes subscribe to the log's Changed event and raise their own, so a consumer
 * knows when to read again.
 */
using System;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.Core;
using Thread.Utils;


#pragma warning disable 1591
#pragma warning disable 1570

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase
{
    /// <summary>
    /// Read-only view of negative and positive voltage deviations, computed on demand from the log.
    /// </summary>
    public class VoltageDeviations
    {
        private readonly ProlongedStatisticsEventLog _events;

        internal VoltageDeviations(ProlongedStatisticsEventLog events)
        {
            this._events = events ?? throw new ArgumentNullException(nameof(events));
            // The subscription lasts as long as the log, so this view stays attached for the log's
            // lifetime.
            events.Changed += OnEventsChanged;
        }

        public event EventHandler<TypedEventArgs<VoltageDeviations>> Changed;

        /// <summary>
        /// The largest daily maximum of UMinus across all records, or NaN when there are none.
        /// </summary>
        public double UNegative
        {
            get
            {
                // The records are copied to an array once, so the length check and the aggregation
                // see the same set.
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UMinus.MaxValueInDay).Max();
            }
        }

        public double UPositive
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UPlus.MaxValueInDay).Max();
            }
        }

        /// <summary>
        /// Percentage of time spent in the Time_2 band, for minus and plus combined, measured
        /// against the summed UMinus Time_4 − Time_3 window. For example, 6 and 1194 give 0.5. A
        /// zero window gives infinity or NaN rather than throwing.
        /// </summary>
        public double T2
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UMinus.Time_2 + r.UPlus.Time_2).Sum() * 100.0 /
                       records.Select(r => r.UMinus.Time_4 - r.UMinus.Time_3).Sum();
            }
        }

        /// <summary>
        /// Re-raises the change under this view's own sender, and only when something is
        /// subscribed.
        /// </summary>
        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            if (Changed != null)
                EventArgExtensions.Raise(new TypedEventArgs<VoltageDeviations>(this), this, ref Changed);
        }
    }

    /// <summary>
    /// Read-only view of steady voltage deviations, computed on demand from the same log.
    /// </summary>
    public class VoltageSteadyDeviations
    {
        private readonly ProlongedStatisticsEventLog _events;

        internal VoltageSteadyDeviations(ProlongedStatisticsEventLog events)
        {
            this._events = events ?? throw new ArgumentNullException(nameof(events));
            events.Changed += OnEventsChanged;
        }

        public event EventHandler<TypedEventArgs<VoltageSteadyDeviations>> Changed;

        /// <summary>
        /// Defined only when there is exactly one record. It then returns that record's UuPlus 95%
        /// value, and NaN when there are zero records or more than one.
        /// </summary>
        public double Uv
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length != 1)
                    return double.NaN;

                return records[0].UuPlus.ValueOf95Percent;
            }
        }

        public double Un
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length != 1)
                    return double.NaN;

                return records[0].UuMinus.ValueOf95Percent;
            }
        }

        /// <summary>
        /// The largest daily maximum of UuPlus across all records, or NaN when there are none.
        /// </summary>
        public double Unb
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UuPlus.MaxValueInDay).Max();
            }
        }

        public double Unm
        { 
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UuMinus.MaxValueInDay).Max();
            }
        }

        /// <summary>
        /// Percentage of time in the Time_1 band for both steady deviations, over the summed UuPlus
        /// Time_4 − Time_3 window. For example, 12 and 1200 give 1.
        /// </summary>
        public double T1
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UuPlus.Time_1 + r.UuMinus.Time_1).Sum() * 100.0 /
                    records.Select(r => r.UuPlus.Time_4 - r.UuPlus.Time_3).Sum();
            }
        }

        /// <summary>
        /// The same ratio as T1, but for the Time_2 band.
        /// </summary>
        public double T2
        {
            get
            {
                var records = this._events.Records().ToArray();

                if (records.Length == 0)
                    return double.NaN;

                return records.Select(r => r.UuPlus.Time_2 + r.UuMinus.Time_2).Sum() * 100.0 /
                       records.Select(r => r.UuPlus.Time_4 - r.UuPlus.Time_3).Sum();
            }
        }

        private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
        {
            if (Changed != null)
                EventArgExtensions.Raise(new TypedEventArgs<VoltageSteadyDeviations>(this), this, ref Changed);
        }
    }

    /// <summary>
    /// Fixed slot index for each deviation kind. UuMinus is 2 and UuPlus is 3, so the numbering
    /// differs from the declaration order.
    /// </summary>
    public class DeviationIndexes
    {
        public const int FMinus = 0;
        public const int FPlus = 1;
        public const int UMinus = 4;
        public const int UPlus = 5;
        public const int UuPlus = 3;
        public const int UuMinus = 2;
    }
}
#pragma warning restore 1570
#pragma warning restore 1030
