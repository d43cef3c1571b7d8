/*
 * Derives frequency statistics from the FPlus and FMinus items of each event-log record. Fv and Fn
 * need exactly one record, and the maxima and time shares need at least one; otherwise each
 * returns NaN. Every read enumerates the log again, and log changes are forwarded through Changed.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	public class FrequencyDeviations
	{
		private readonly ProlongedStatisticsEventLog _events;

		internal FrequencyDeviations(ProlongedStatisticsEventLog events)
		{
			_events = events ?? throw new ArgumentNullException(nameof(events));
			events.Changed += OnEventsChanged;
		}

		public double Fv
		{
			get
			{
				var records = _events.Records().ToArray();
				// Any count other than one, zero or several, gives NaN rather than choosing one
				// record's 95% value.
				if (records.Length != 1)
				{
					return double.NaN;
				}

				return records[0].FPlus.ValueOf95Percent;
			}
		}

		public double Fn
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length != 1)
				{
					return double.NaN;
				}

				return records[0].FMinus.ValueOf95Percent;
			}
		}
		
		public double Fnb
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return double.NaN;
				}

				// Takes the largest daily maximum across all records; for example, daily maxima
				// 50.1, 50.3 and 50.2 give 50.3.
				return records.Select(r => r.FPlus.MaxValueInDay).Max();
			}
		}

		public double Fnm
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return double.NaN;
				}
			
				return records.Select(r => r.FMinus.MaxValueInDay).Max();
			}
		}

		public double T1
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return double.NaN;
				}

				// Percentage: the summed Time_1 of both FPlus and FMinus over all records, times
				// 100, divided by the summed Time_4 - Time_3 span taken from FMinus only. Example:
				// Time_1 values 3 and 2 with a span of 100 give 5 * 100.0 / 100 = 5.0.
				return records.Select(r => r.FPlus.Time_1 + r.FMinus.Time_1).Sum() * 100.0 / records.Select(r => r.FMinus.Time_4 - r.FMinus.Time_3).Sum();
			}
		}

		public double T2
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return double.NaN;
				}

				// Same formula as T1, but it sums Time_2 of both items.
				return records.Select(r => r.FPlus.Time_2 + r.FMinus.Time_2).Sum() * 100.0 / records.Select(r => r.FMinus.Time_4 - r.FMinus.Time_3).Sum();
			}
		}

		public event EventHandler<TypedEventArgs<FrequencyDeviations>> Changed;

		private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
		{
			if (Changed != null)
			{
				new TypedEventArgs<FrequencyDeviations>(this).Raise(this, ref Changed);
			}
		}
	}
}
