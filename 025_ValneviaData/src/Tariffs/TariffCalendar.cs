/*
 * Holds a tariff calendar of day profiles, weeks that point at days, and seasons that point at
 * weeks, all kept as lists of object references. The Add and Set methods accept only objects
 * already in this calendar, and removal refuses a day or week that is still referenced, so every
 * link stays inside the calendar. In the XML the links become list indexes, and LoadFrom rebuilds
 * days, then weeks, then seasons, so each index resolves against items already loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Valnevia.Data.Properties;

namespace Valnevia.Data.Tariffs
{
    public class TariffCalendar
    {
        readonly List<TariffDay> _days;
        readonly List<TariffWeek> _weeks;
        readonly List<TariffSeason> _seasons;

        public TariffCalendar()
        {
            _days = new List<TariffDay>();
            _weeks = new List<TariffWeek>();
            _seasons = new List<TariffSeason>();
        }

        public void SaveTo(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            XmlSerialization.Calendar proxy = CalendarProxy();
            var serializer = new XmlSerializer(proxy.GetType());
            serializer.Serialize(stream, proxy);
        }

        public static TariffCalendar LoadFrom(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var serializer = new XmlSerializer(typeof(XmlSerialization.Calendar));
            var proxy = (XmlSerialization.Calendar)serializer.Deserialize(stream);
            var calendar = new TariffCalendar { Name = proxy.Name };

            foreach (XmlSerialization.Day d in proxy.Days)
            {
                var day = calendar.AddDay();
                day.Name = d.Name;
                // Copies into the day's existing 24-entry array: shorter data leaves the remaining
                // hours at 1, and longer data makes CopyTo throw.
                d.HoursTariffs.CopyTo(day.HoursTariffs, 0);
            }

            foreach (XmlSerialization.Week w in proxy.Weeks)
            {
                // Days[0] only seeds the seven slots before they are overwritten, so data that
                // holds any week must also hold at least one day. Slots past the stored index
                // count keep that seed.
                TariffWeek week = calendar.AddWeek(calendar.Days[0]);
                week.Name = w.Name;
                for (int i = 0; i < w.DaysIndexes.Length; i++)
                {
                    week.SetDay(i, calendar.Days[w.DaysIndexes[i]]);
                }
            }

            foreach (XmlSerialization.Season s in proxy.Seasons)
            {
                TariffSeason season = calendar.AddSeason(calendar.Weeks[s.WeekIndex]);
                season.Name = s.Name;
                season.StartTime = s.StartTime;
            }
            return calendar;
        }

        public static TariffCalendar LoadFrom(byte[] buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            return LoadFrom(new MemoryStream(buffer));
        }

        public TariffDay AddDay()
        {
            var day = new TariffDay();
            _days.Add(day);
            return day;
        }

        public void RemoveDay(TariffDay day)
        {
            if (_weeks.Any(w => w.Days.Contains(day)))
                throw new InvalidOperationException(Resources.DayCannotBeRemovedCauseOfLiveLinksOnIt);

            _days.Remove(day);
        }

        /// <summary>
        /// The day must already belong to this calendar; the new week uses it in all seven slots.
        /// </summary>
        public TariffWeek AddWeek(TariffDay day)
        {
            CheckDay(day);
            var week = new TariffWeek(day);
            _weeks.Add(week);
            return week;
        }

        /// <summary>
        /// Seasons are the only holders of weeks, so a week used by any season cannot be removed;
        /// seasons themselves are removed without any check.
        /// </summary>
        public void RemoveWeek(TariffWeek week)
        {
            if (_seasons.Any(s => s.Week == week))
                throw new InvalidOperationException(Resources.WeekCannotBeRemovedCauseOfLiveLinksOnIt);

            _weeks.Remove(week);
        }

        public TariffSeason AddSeason(TariffWeek week)
        {
            CheckWeek(week);
            var season = new TariffSeason { Week = week };
            _seasons.Add(season);
            return season;
        }

        public void RemoveSeason(TariffSeason season)
        {
            _seasons.Remove(season);
        }

        /// <summary>
        /// The index picks one of the week's seven slots, 0 to 6; any other value throws from the
        /// list.
        /// </summary>
        public void SetDay(TariffWeek week, int dayIndex, TariffDay day)
        {
            CheckWeek(week);
            CheckDay(day);
            week.SetDay(dayIndex, day);
        }

        public void SetWeek(TariffSeason season, TariffWeek week)
		{
			CheckWeek(week);
			CheckSeason(season);
			season.Week = week;
		}

        /// <summary>
        /// AsReadOnly wraps the live list, so the view reflects later additions and removals.
        /// </summary>
        public ReadOnlyCollection<TariffDay> Days
        {
            get { return _days.AsReadOnly(); }
        }

        public ReadOnlyCollection<TariffWeek> Weeks
        {
            get { return _weeks.AsReadOnly(); }
        }

        public ReadOnlyCollection<TariffSeason> Seasons
        {
            get { return _seasons.AsReadOnly(); }
        }

        public string Name { get; set; }

        /// <summary>
        /// None of the tariff types override Equals, so Contains tests reference identity, and a
        /// look-alike object from another calendar is rejected.
        /// </summary>
        void CheckDay(TariffDay day)
        {
            if (day == null)
                throw new ArgumentNullException("day");

            if (!_days.Contains(day))
                throw new InvalidOperationException(Resources.UnknownDay);
        }

        void CheckSeason(TariffSeason season)
        {
            if (season == null)
                throw new ArgumentNullException("season");

            if (!_seasons.Contains(season))
                throw new InvalidOperationException(Resources.UnknownSeason);
        }

        void CheckWeek(TariffWeek week)
        {
            if (week == null)
                throw new ArgumentNullException("week");

            if (!_weeks.Contains(week))
                throw new InvalidOperationException(Resources.UnknownWeek);
        }

        XmlSerialization.Day ToDayProxy(TariffDay day)
        {
            return new XmlSerialization.Day
            {
                HoursTariffs = day.HoursTariffs.ToArray(),
                Name = day.Name
            };
        }

        /// <summary>
        /// Days shared between slots map to the same index: slots 0–4 on day 0 and slots 5–6 on day
        /// 1 give 0,0,0,0,0,1,1.
        /// </summary>
        XmlSerialization.Week ToWeekProxy(TariffWeek week)
        {
            return new XmlSerialization.Week
            {
                Name = week.Name,
                DaysIndexes = week.Days.Select(d => _days.IndexOf(d)).ToArray()
            };
        }

        /// <summary>
        /// The week is stored as its position in the weeks list, which LoadFrom reads back through
        /// Weeks[WeekIndex].
        /// </summary>
        XmlSerialization.Season ToSeasonProxy(TariffSeason season)
        {
            return new XmlSerialization.Season
            {
                Name = season.Name,
                StartTime = season.StartTime,
                WeekIndex = _weeks.IndexOf(season.Week)
            };
        }

        XmlSerialization.Calendar CalendarProxy()
        {
            return new XmlSerialization.Calendar {
                Name = Name,
                Days = _days.Select(ToDayProxy).ToArray(),
                Weeks = _weeks.Select(ToWeekProxy).ToArray(),
                Seasons = _seasons.Select(ToSeasonProxy).ToArray()
            };
        }
    }
}
