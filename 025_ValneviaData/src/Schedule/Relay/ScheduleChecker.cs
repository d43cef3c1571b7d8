/*
 * Checks a relay schedule and lazily yields every problem found instead of stopping at the first.
 * Night modes are checked first: equal on and off times, pairwise overlap, agreement with the
 * records whose dates they cover, and whether their range ends line up with record boundaries.
 * Then each record's times, length and month are checked, and finally the total record count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valnevia.Data.Properties;

namespace Valnevia.Data.Schedule.Relay
{
	public static class ScheduleChecker
	{
		/// <summary>
		/// Because this is an iterator, the null check and the minPeriod &gt; maxPeriod check run
		/// only when enumeration starts, not at the call.
		/// </summary>
		public static IEnumerable<ScheduleError> GetScheduleErrors(Schedule schedule, int minPeriod, int maxPeriod)
		{
			if (schedule == null)
				throw new ArgumentNullException("schedule");

			if (minPeriod > maxPeriod)
				throw new ArgumentException();

			foreach (var error in CheckNightModeOnOffTime(schedule.NightModes))
				yield return error;
			foreach (var error in CheckNightModesOverlapping(schedule.NightModes).ToArray())
				yield return error;
			foreach (var error in CheckConsistenceScheduleWithNightMode(schedule))
				yield return error;
			foreach (var error in CheckBoundsOfNightModesAndRegularRecords(schedule))
				yield return error;
			// проверка записей
			foreach (ScheduleRecord record in schedule.Records)
			{
				if (record.SwitchOnTime == record.SwitchOffTime)
					yield return new ScheduleError(Resources.SwitchOnTimeCannotEqualsSwitchOffTime, record);
				// End is the record's last second, so adding one second gives its true length: Jan
				// 1 00:00 to Jan 10 23:59:59 counts as 10 days.
				if (((record.End.AddSeconds(1)) - record.Begin).TotalDays > maxPeriod)
					yield return new ScheduleError(Resources.ScheduleRecordPeriodOutOfRange, record);
				// The minimum applies only to records that start on the 1st, so the short leftover
				// record at a month's end, such as a lone Jan 31, is not flagged.
				if (record.Begin.Day == 1)
				{
					if (((record.End.AddSeconds(1)) - record.Begin).TotalDays < minPeriod)
						yield return new ScheduleError(Resources.ScheduleRecordPeriodOutOfRange, record);
				}
				if (record.Begin.Month != record.End.Month)
					yield return new ScheduleError(Resources.ScheduleRecordBeginAndEndMustBeInSameMonth, record);
			}

			// This error covers the whole schedule and carries no record.
			if (schedule.Records.Count > 99)
				yield return new ScheduleError("Слишком много записей, попробуйте увеличить период");
		}

		/// <summary>
		/// Only month and day are compared, so night-mode ranges match records whatever their year
		/// and time of day. The mode number in the messages is one-based.
		/// </summary>
		private static IEnumerable<ScheduleError> CheckBoundsOfNightModesAndRegularRecords(Schedule schedule)
		{
			for (var i = 0; i < schedule.NightModes.Count; i++)
			{
				var nightMode = schedule.NightModes[i];
				if (nightMode.IsEnabled)
				{
					if (!schedule.Records.Any(record => IsMonthAndDayEquals(record.Begin, nightMode.Range.Begin)))
					{
						yield return
							new ScheduleError(
								$"У ночного режима №{i + 1} дата начала действия должна совпадать с датой начала одной из записей регулярного расписания");
					}
					if (!schedule.Records.Any(record => IsMonthAndDayEquals(record.End, nightMode.Range.End)))
					{
						yield return
							new ScheduleError(
								$"У ночного режима №{i + 1} дата окончания действия должна совпадать с датой окончания одной из записей регулярного расписания");
					}
				}
			}
		}

		/// <summary>
		/// The error carries neither the mode number nor a record.
		/// </summary>
		private static IEnumerable<ScheduleError> CheckNightModeOnOffTime(IReadOnlyList<ScheduleNightMode> nightModes)
		{
			for (var i = 0; i < nightModes.Count; i++)
			{
				var nightMode = nightModes[i];
				if (nightMode.IsEnabled && nightMode.SwitchOffTime == nightMode.SwitchOnTime)
				{
					yield return new ScheduleError(Resources.SwitchOnTimeCannotEqualsSwitchOffTime);
				}
			}
		}

		/// <summary>
		/// Each unordered pair of enabled modes is visited once, so overlapping modes 1 and 3 yield
		/// one error.
		/// </summary>
		private static IEnumerable<ScheduleError> CheckNightModesOverlapping(
			IReadOnlyList<ScheduleNightMode> nightModes)
		{
			if (nightModes.Count == 0)
				yield break;
			for (var firstIndex = 0; firstIndex < nightModes.Count - 1; firstIndex++)
			{
				var first = nightModes[firstIndex];
				if (first.IsEnabled)
				{
					for (int secondIndex = firstIndex + 1; secondIndex < nightModes.Count; secondIndex++)
					{
						var second = nightModes[secondIndex];
						if (second.IsEnabled)
						{
							if (DateRange.IsOverlapping(first.Range, second.Range))
							{
								yield
									return
										new ScheduleError(
											$"Диапазоны ночных режимов {firstIndex + 1} и {secondIndex + 1} перекрываются");
							}
						}
					}
				}
			}
		}

		private static IEnumerable<ScheduleError> CheckConsistenceScheduleWithNightMode(Schedule schedule)
		{
			for (var nightModelIndex = 0; nightModelIndex < schedule.NightModes.Count; nightModelIndex++)
			{
				var nightmode = schedule.NightModes[nightModelIndex];
				if (nightmode.IsEnabled == false)
				{
					// Disabled modes are skipped; modes listed after it are still checked.
					continue;
				}
				// Picks the records whose begin or end falls inside the mode's range, as
				// DateRange.Contains decides.
				var records = schedule.Records.Where(rec =>
				{
					return nightmode.Range.Contains(rec.Begin)
						   || nightmode.Range.Contains(rec.End);
				});
				foreach (var record in records)
				{
					// Any time earlier than the record's on time is moved to the next day, and the
					// four times must then be strictly ascending, so the night mode's off and on
					// times must fall inside the record's on period. A record with on 18:00 and
					// off 07:00 passes with a 02:00/04:00 mode; a mode off time of 08:00 lands
					// after the 04:00 on time and fails.
					var times = new[]
					{
						record.SwitchOnTime, nightmode.SwitchOffTime, nightmode.SwitchOnTime, record.SwitchOffTime
					}.Select(time =>
					{
						if (time < record.SwitchOnTime)
						{
							return new DateTime().AddDays(1).AddSeconds(time.TotalSeconds);
						}
						return new DateTime().AddSeconds(time.TotalSeconds);
					}).ToArray();
					if (IsAscOrder(times) == false)
					{
						yield
							return
								new ScheduleError(
									$"Запись расписания не согласуется с ночным режимом №{nightModelIndex + 1}",
									record);
					}
				}
			}
		}

		/// <summary>
		/// Strict order: equal neighbours fail, and a list with fewer than two items passes.
		/// </summary>
		private static bool IsAscOrder(IReadOnlyList<DateTime> times)
		{
			for (int i = 1; i < times.Count; i++)
			{
				if (times[i] <= times[i - 1])
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsMonthAndDayEquals(DateTime x, DateTime y)
		{
			return x.Day == y.Day && x.Month == y.Month;
		}
	}
}
