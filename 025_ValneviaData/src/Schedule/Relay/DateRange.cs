/*
 * Models a yearly recurring span by moving every date onto the year 2000, so only month and day
 * count; a begin after the end wraps over the new year.
 */
using System;
using System.Diagnostics;

namespace Valnevia.Data.Schedule.Relay
{
	[DebuggerDisplay("Begin={Begin}; End={End}")]
	public struct DateRange : IEquatable<DateRange>
	{
		public static readonly DateRange WholeYear = new DateRange(new DateTime(2000, 1, 1), new DateTime(2000, 12, 31));



		public DateRange(DateTime start, DateTime end)
		{
			Begin = GetNormalized(start);
			End = GetNormalized(end);
		}

		public bool IsCyclic => Begin > End;
		public bool IsPoint => Begin == End;

		public DateTime Begin { get; }
		public DateTime End { get; }



		public bool Contains(DateTime date)
		{	
			var normalized = GetNormalized(date);

			// A wrapped range such as Dec 1 to Feb 28 contains any date on or after Begin or on or
			// before End, so Jan 5 matches.
			if (IsCyclic)
				return Begin <= normalized || normalized <= End;
			else
				return Begin <= normalized && normalized <= End;
		}

		public DateTime GetMiddle()
		{
			if (IsCyclic)
			{
				// For a wrapped range, End is moved a year ahead to get the true length, e.g. Dec
				// 1 to Jan 31 gives 61 days, and the middle lands on Dec 31.
				TimeSpan difference = End.AddYears(1) - Begin;
				DateTime temp = Begin.AddDays(difference.TotalDays / 2);
				return new DateTime(2000, temp.Month, temp.Day);
			}
			else
				return Begin.AddDays((End - Begin).TotalDays / 2);
		}

		public static bool IsOverlapping(DateRange first, DateRange second)
		{
			// The last test catches a first range lying wholly inside the second.
			return first.Contains(second.Begin) ||
				first.Contains(second.End) ||
				first.Contains(second.GetMiddle()) ||
				second.Contains(first.Begin);
		}

		public override bool Equals(object obj)
		{
			if (obj is DateRange date)
				return Equals(date);
			else
				return false;
		}

		/// <summary>
		/// Only month and day are compared.
		/// </summary>
		public bool Equals(DateRange other)
		{
			return Begin.Month == other.Begin.Month &&
				Begin.Day == other.Begin.Day &&
				End.Month == other.End.Month &&
				End.Day == other.End.Day;
		}

		public override int GetHashCode()
		{
			var hashCode = -1014779093;
			hashCode = hashCode * -1521134295 + Begin.GetHashCode();
			hashCode = hashCode * -1521134295 + End.GetHashCode();
			return hashCode;
		}

		/// <summary>
		/// 2000 is a leap year, so Feb 29 normalizes without error.
		/// </summary>
		private static DateTime GetNormalized(DateTime date) => new DateTime(2000, date.Month, date.Day);
	}
}
