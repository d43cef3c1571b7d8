/*
 * Computes the same four figures as the K0 class, but from the K2 item of each event-log record: a
 * 95% value that needs exactly one record, a maximum across records, and Time_1 and Time_2 shares
 * of the Time_4 - Time_3 span. With no records, the properties return NaN. Log changes are
 * re-raised through this object's Changed.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	public class K2
	{
		private readonly ProlongedStatisticsEventLog _events;

		internal K2(ProlongedStatisticsEventLog events)
		{
			_events = events ?? throw new ArgumentNullException(nameof(events));
			events.Changed += OnEventsChanged;
		}

		public double ValueOf95
		{
			get
			{
				var records = _events.Records().ToArray();
				// Zero or several records give NaN.
				if (records.Length != 1)
				{
					return double.NaN;
				}

				return records[0].K2.ValueOf95Percent;
			}
		}

		public double Max
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return double.NaN;
				}

				return records.Select(r => r.K2.MaxValueInDay).Max();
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

				// Example: Time_1 values 4 and 6 over spans of 100 and 100 give 10 * 100.0 / 200 =
				// 5.0.
				return records.Select(r => r.K2.Time_1).Sum() * 100.0 / records.Select(r => r.K2.Time_4 - r.K2.Time_3).Sum();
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

				return records.Select(r => r.K2.Time_2).Sum() * 100.0 / records.Select(r => r.K2.Time_4 - r.K2.Time_3).Sum();
			}
		}

		public event EventHandler<TypedEventArgs<K2>> Changed;

		private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
		{
			if (Changed != null)
			{
				new TypedEventArgs<K2>(this).Raise(this, ref Changed);
			}
		}
	}
}
