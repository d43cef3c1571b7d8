/*
 * Sums the UauMinus statistic over every record in the event log: MeasuringTime gives Measuring
 * and MarkedTime gives MarkedData. MarkedDataRelativeDuration is MarkedData as a percentage of
 * Measuring. Nothing is cached, so each read enumerates the log again. The constructor subscribes
 * to the log's Changed event and re-raises it as this object's Changed, so listeners know when to
 * read again.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	public class Durations
	{
		private readonly ProlongedStatisticsEventLog _events;

		internal Durations(ProlongedStatisticsEventLog events)
		{
			_events = events ?? throw new ArgumentNullException(nameof(events));
			events.Changed += OnEventsChanged;
		}

		public int Measuring
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return 0;
				}

				return records.Select(r => r.UauMinus.MeasuringTime).Sum();
			}
		}

		public int MarkedData
		{
			get
			{
				var records = _events.Records().ToArray();
				if (records.Length == 0)
				{
					return 0;
				}

				return records.Select(r => r.UauMinus.MarkedTime).Sum();
			}
		}

		/// <summary>
		/// Example: MarkedData 30 and Measuring 600 give 30 * 100.0 / 600 = 5.0; the 100.0 literal
		/// makes the division floating-point instead of integer.
		/// </summary>
		public double MarkedDataRelativeDuration => MarkedData * 100.0 / Measuring;

		public event EventHandler<TypedEventArgs<Durations>> Changed;

		private void OnEventsChanged(object sender, TypedEventArgs<ProlongedStatisticsEventLog> e)
		{
			if (Changed != null)
			{
				new TypedEventArgs<Durations>(this).Raise(this, ref Changed);
			}
		}
	}
}
