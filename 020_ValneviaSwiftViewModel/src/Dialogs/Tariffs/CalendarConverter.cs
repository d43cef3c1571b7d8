/*
 * Copies a tariff calendar between the data model and its editing view models, in both directions.
 * Days are converted first, then weeks, then seasons, because a week points at days and a season
 * points at a week. These links are carried across by position: the index of an item in one list
 * picks the item at the same index in the other list.
 */
using Valnevia.Data.Tariffs;

namespace Valnevia.Swift.ViewModel.Dialogs.Tariffs
{
	internal static class CalendarConverter
	{
		public static void ToViewModel(TariffCalendar calendar, CalendarViewModel calendarVm)
		{
			calendarVm.Name = calendar.Name;

			// Clearing first makes a repeated call replace the view model's contents instead of
			// appending to them.
			calendarVm.SeasonsInfo.Seasons.Clear();
			calendarVm.WeeksInfo.Weeks.Clear();
			calendarVm.DaysInfo.Days.Clear();

			// Add all days
			foreach (var d in calendar.Days)
			{
				var day = new DayViewModel();
				day.Name = d.Name;
				for (int i = 0; i < d.HoursTariffs.Length; i++)
				{
					day.SetTarif(i, d.HoursTariffs[i]);
				}
				calendarVm.DaysInfo.Days.Add(day);
			}

			// Add all weeks
			foreach (var w in calendar.Weeks)
			{
				var week = new WeekViewModel();
				week.Name = w.Name;
				for (int i = 0; i < w.Days.Count; i++)
				{
					// Days are matched by reference. For example, if this slot holds the model's
					// Days[1], the week gets DaysInfo.Days[1] together with index 1.
					var day = calendar.Days.IndexOf(w.Days[i]);
					week.SetDay(i, calendarVm.DaysInfo.Days[day], day);
				}
				calendarVm.WeeksInfo.Weeks.Add(week);
			}

			// Add all seasons
			foreach (var s in calendar.Seasons)
			{
				var season = new SeasonViewModel();
				season.Name = s.Name;
				season.StartDate = s.StartTime;
				var week = calendar.Weeks.IndexOf(s.Week);
				season.Week = calendarVm.WeeksInfo.Weeks[week];
				calendarVm.SeasonsInfo.Seasons.Add(season);
			}
		}

		public static TariffCalendar ToModel(CalendarViewModel calendarVm)
		{
			var calendar = new TariffCalendar();
			calendar.Name = calendarVm.Name;

			// Add all days
			foreach (var dayVm in calendarVm.DaysInfo.Days)
			{
				var day = calendar.AddDay();
				day.Name = dayVm.Name;
				for (int i = 0; i < dayVm.Hours.Length; i++)
				{
					day.HoursTariffs[i] = dayVm.Hours[i];
				}
			}



			// Add all weeks
			foreach (var weekVm in calendarVm.WeeksInfo.Weeks)
			{
				// Each week starts with the first model day, so a calendar with weeks needs at
				// least one day. Every slot is then set from the view model.
				var week = calendar.AddWeek(calendar.Days[0]);
				week.Name = weekVm.Name;
				for (int i = 0; i < weekVm.Days.Length; i++)
				{
					var day = calendarVm.DaysInfo.Days.IndexOf(weekVm.Days[i]);
					calendar.SetDay(week, i, calendar.Days[day]);
				}
			}



			// Add all seasons
			foreach (var seasonVm in calendarVm.SeasonsInfo.Seasons)
			{
				var season = calendar.AddSeason(calendar.Weeks[0]);
				season.Name = seasonVm.Name;
				season.StartTime = seasonVm.StartDate;
				var week = calendarVm.WeeksInfo.Weeks.IndexOf(seasonVm.Week);
				calendar.SetWeek(season, calendar.Weeks[week]);
			}

			return calendar;
		}
	}
}
