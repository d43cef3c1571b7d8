/*
 * Keeps three running duration totals, for SQL queries, processing and the DAL, that callers grow
 * through the Add methods and zero again with Reset.
 */
using System;

namespace Valnevia.Services.Space
{
	public class Statistics
	{
		public Statistics()
		{
			Reset();
		}

		public void Reset()
		{
			TimeInSqlQuery = TimeSpan.Zero;
			TimeInProcessing = TimeSpan.Zero;
			TimeInDal = TimeSpan.Zero;
		}
		public void AddToTimeInSqlQuery(TimeSpan time)
		{
			// TimeSpan.Add returns a new value rather than changing this one, so the result is
			// assigned back; a sum beyond TimeSpan.MaxValue throws OverflowException.
			TimeInSqlQuery = TimeInSqlQuery.Add(time);
		}

		public void AddToTimeInProcessing(TimeSpan time)
		{
			TimeInProcessing = TimeInProcessing.Add(time);
		}

		public void AddToTimeIdDal(TimeSpan time)
		{
			TimeInDal = TimeInDal.Add(time);
		}

		public TimeSpan TimeInSqlQuery
		{
			get;
			private set;
		}
		public TimeSpan TimeInProcessing
		{
			get;
			private set;
		}
		public TimeSpan TimeInDal
		{
			get;
			private set;
		}
	}
}
