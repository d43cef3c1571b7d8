/*
 * Converts tariff calendars between three serialized DLMS profile byte arrays (day, week, season)
 * and the TariffCalendar model. Reading fills days first, then weeks that refer to days by
 * position, then seasons that refer to weeks by position, so that order must hold. Writing builds
 * a DLMS array from each model list, uses each item's position in its list as its identifier, and
 * serializes the array with its type. Only the byte-array reading overload turns parse failures
 * into SwiftException; writing throws SwiftException when a day has too many tariff switches.
 */
namespace Valnevia.Swift.Model.Objects.Devices.Tariffs
{
    using System;
    using System.Linq;
    using VELRENIA.Model.DLMS;
    using VELRENIA.Model.DLMS.ActivityCalendarClasses;
    using CommonResources = global::Common.Strings.Properties.Resources;
    using Valnevia.Data.Tariffs;
    using Valnevia.Swift.Strings.Properties;

    /// <summary>
    /// Converter from SWIFT plain <see cref="Calendar"/> representation to <see cref="Grid"/> <see cref="TariffCalendar"/> object and vice versa.
    /// </summary>
    public static class CalendarConverter
    {
        /// <summary>
        /// Maximal allowed count of tariffs switch per day.
        /// </summary>
        public const int MaxTariffJumpCountPerDay = 12;

        /// <summary>
        /// Converts SWIFT calendar representation to <c>Grid.Model</c> object.
        /// </summary>
        public static TariffCalendar ToSunriseModel(Calendar calendar)
        {
            var result = new TariffCalendar();
            // Only the day profile is checked here; if it is null or empty, the result has no
            // days, weeks or seasons, and exceptions from parsing propagate unwrapped.
            if (calendar.DayProfile.Value?.Length > 0)
            {
                // FillWeeks reads Days and FillSeasons reads Weeks, so reordering these calls
                // breaks the lookups.
                FillDays(calendar, result);
                FillWeeks(calendar, result);
                FillSeasons(calendar, result);
            }

            return result;
        }

        /// <summary>
        /// Converts plain dlms calendar representation to <c>Grid.Model</c> object.
        /// </summary>
        public static TariffCalendar ToSunriseModel(byte[] dayProfile, byte[] weekProfile, byte[] seasonProfile)
        {
            var result = new TariffCalendar();
            // Any parse failure, including a bad day or week reference, is rethrown as
            // SwiftException with the original exception inside.
            try
            {
                // All three arrays must be non-null and the day profile non-empty; otherwise an
                // empty calendar is returned without error.
                if (dayProfile != null && weekProfile != null && seasonProfile != null && dayProfile.Length > 0)
                {
                    FillDays(dayProfile, result);
                    FillWeeks(weekProfile, result);
                    FillSeasons(seasonProfile, result);
                }
            }
            catch (Exception ex)
            {
                throw new SwiftException(Resources.WrongTariffCalendarFormat, ex);
            }

            return result;
        }

        /// <summary>
        /// Converts <c>Grid.Model</c> calendar representation to SWIFT calendar object.
        /// </summary>
        public static void ToSwiftModel(TariffCalendar sunriseCalendar, Calendar calendar)
        {
            // Only the name and the three profiles are written; the CRC parameters keep their old
            // values.
            calendar.TariffName.Value = sunriseCalendar.Name;
            calendar.DayProfile.Value = GetDlmsDaysProfile(sunriseCalendar);
            calendar.WeekProfile.Value = GetDlmsWeeksProfile(sunriseCalendar);
            calendar.SeasonProfile.Value = GetDlmsSeasonsProfile(sunriseCalendar);
        }

        /// <summary>
        /// Converts <c>Grid.Model</c> calendar representation to plain DLMS objects.
        /// </summary>
        public static void ToDlmsData(TariffCalendar calendar, out byte[] dayProfile, out byte[] weekProfile, out byte[] seasonProfile)
        {
            // Produces the same bytes as ToSwiftModel without needing a Calendar object.
            dayProfile   = GetDlmsDaysProfile(calendar);
            weekProfile  = GetDlmsWeeksProfile(calendar);
            seasonProfile = GetDlmsSeasonsProfile(calendar);
        }

        /// <summary>
        /// Seasons are written in list order, so their positions become their profile names.
        /// </summary>
        private static byte[] GetDlmsSeasonsProfile(TariffCalendar sunriseCalendar)
        {
            var array = new DLMSArray<DLMSSeason>();
            foreach (var season in sunriseCalendar.Seasons)
            {
                array.Items.Add(BuildDlmsSeason(sunriseCalendar, season));
            }

            return array.SerializeWithType();
        }

        private static DLMSSeason BuildDlmsSeason(TariffCalendar sunriseCalendar, TariffSeason season)
        {
            // Both names are a single byte: the season's position and its week's position; an
            // IndexOf of -1 becomes 255 under the byte cast.
            var result = new DLMSSeason
            {
                SeasonProfileName =
                {
                    Bytes = new[]
                            {
                                (byte)sunriseCalendar.Seasons.IndexOf(season)
                            }
                },
                WeekName =
                {
                    Bytes = new[]
                            {
                                (byte)sunriseCalendar.Weeks.IndexOf(season.Week)
                            }
                }
            };

            // Only month and day are stored; the year and time of StartTime are dropped.
            result.SeasonStart.Date.Month      = (byte)season.StartTime.Month;
            result.SeasonStart.Date.DayOfMonth = (byte)season.StartTime.Day;

            return result;
        }

        private static byte[] GetDlmsWeeksProfile(TariffCalendar sunriseCalendar)
        {
            var array = new DLMSArray<DLMSWeek>();
            foreach (var week in sunriseCalendar.Weeks)
            {
                array.Items.Add(BuildDlmsWeek(sunriseCalendar, week));
            }

            return array.SerializeWithType();
        }

        /// <summary>
        /// A week is written as seven day positions, so week.Days must hold at least seven entries.
        /// </summary>
        private static DLMSWeek BuildDlmsWeek(TariffCalendar calendar, TariffWeek week)
        {
            var result = new DLMSWeek
            {
                WeekName =
                {
                    Bytes = new[]
                            {
                                (byte)calendar.Weeks.IndexOf(week)
                            }
                }
            };
            // Days[0] is Monday through Days[6] for Sunday; each value is that day's position in
            // calendar.Days.
            result.Monday    = DayId(calendar, week.Days[0]);
            result.Tuesday   = DayId(calendar, week.Days[1]);
            result.Wednesday = DayId(calendar, week.Days[2]);
            result.Thursday  = DayId(calendar, week.Days[3]);
            result.Friday    = DayId(calendar, week.Days[4]);
            result.Saturday  = DayId(calendar, week.Days[5]);
            result.Sunday    = DayId(calendar, week.Days[6]);

            return result;
        }

        /// <summary>
        /// Days are written in list order, so each DayId equals the day's position.
        /// </summary>
        private static byte[] GetDlmsDaysProfile(TariffCalendar sunriseCalendar)
        {
            var array = new DLMSArray<DLMSDay>();
            foreach (var day in sunriseCalendar.Days)
            {
                array.Items.Add(BuildDlmsDay(sunriseCalendar, day));
            }

            return array.SerializeWithType();
        }

        /// <summary>
        /// Compresses hourly tariffs into switch actions: one at hour 0, then one at each hour
        /// whose tariff differs from the previous hour. Example: tariffs 1,1,2,2 then 1 for the
        /// rest give actions (0,1), (2,2), (4,1) with two changes.
        /// </summary>
        private static DLMSDay BuildDlmsDay(TariffCalendar calendar, TariffDay day)
        {
            var result = new DLMSDay { DayId = DayId(calendar, day) } ;

            result.DaySchedule.Items.Add(
                new DayProfileAction
                {
                    StartTime = { Hour = 0 },
                    ScriptSelector = (ushort)day.HoursTariffs[0]
                });

            // The hour-0 action is not counted, so a day may hold up to MaxTariffJumpCountPerDay +
            // 1 actions before the next change throws.
            var changeCount = 0;
            for (var i = 1; i < day.HoursTariffs.Length; i++)
            {
                if (day.HoursTariffs[i-1] == day.HoursTariffs[i])
                {
                    continue;
                }

                changeCount++;
                if (changeCount > MaxTariffJumpCountPerDay)
                {
                    throw new SwiftException(
                        string.Format(Resources.TariffChangePerDayLimitExceeded, MaxTariffJumpCountPerDay));
                }

                result.DaySchedule.Items.Add(
                    new DayProfileAction
                    {
                        StartTime = { Hour = (byte)i },
                        ScriptSelector = (ushort)day.HoursTariffs[i]
                    });
            }

            return result;
        }

        /// <summary>
        /// Position of the day in calendar.Days, cast to byte; a missing day gives -1, which
        /// becomes 255.
        /// </summary>
        private static byte DayId(TariffCalendar calendar, TariffDay day)
        {
            return (byte)calendar.Days.IndexOf(day);
        }

        private static void FillSeasons(Calendar calendar, TariffCalendar sunriseCalendar)
        {
            FillSeasons(calendar.SeasonProfile.Value, sunriseCalendar);
        }

        private static void FillSeasons(byte[] seasonProfile, TariffCalendar sunriseCalendar)
        {
            // Deserialization starts at offset 0, so the array must hold the typed season array
            // from its first byte.
            var seasons = new DLMSArray<DLMSSeason>();
            seasons.Deserialize(seasonProfile, 0);

            for (var i = 0; i < seasons.Items.Count; i++)
            {
                // Each season is created with Weeks[0] and re-pointed below, so at least one week
                // must already exist.
                var season = sunriseCalendar.AddSeason(sunriseCalendar.Weeks[0]);
                var dlmsSeason = seasons.Items[i];
                season.Name = $"{CommonResources.Season} {i + 1}";
                // The year is fixed at 2000, a leap year, so 29 February is accepted; a month or
                // day of 0 throws.
                season.StartTime = new DateTime(2000, dlmsSeason.SeasonStart.Date.Month, dlmsSeason.SeasonStart.Date.DayOfMonth);
                var week = 0;
                // An empty week name or an out-of-range position falls back to week 0; with two
                // weeks, a name byte of 5 selects week 0.
                if (dlmsSeason.WeekName.Bytes.Length > 0)
                {
                    week = dlmsSeason.WeekName.Bytes[0];
                    if (week >= sunriseCalendar.Weeks.Count)
                    {
                        week = 0;
                    }
                }

                sunriseCalendar.SetWeek(season, sunriseCalendar.Weeks[week]);
            }
        }

        private static void FillWeeks(Calendar calendar, TariffCalendar sunriseCalendar)
        {
            FillWeeks(calendar.WeekProfile.Value, sunriseCalendar);
        }

        private static void FillWeeks(byte[] weekProfile, TariffCalendar sunriseCalendar)
        {
            var weeks = new DLMSArray<DLMSWeek>();
            weeks.Deserialize(weekProfile, 0);
            for (var i = 0; i < weeks.Items.Count; i++)
            {
                // Days[0] is a placeholder until FillWeek sets all seven days, so at least one day
                // must exist.
                var week = sunriseCalendar.AddWeek(sunriseCalendar.Days[0]);
                var dlmsWeek = weeks.Items[i];
                week.Name = $"{CommonResources.Week} {i + 1}";
                FillWeek(sunriseCalendar, week, dlmsWeek);
            }
        }

        private static void FillWeek(TariffCalendar calendar, TariffWeek week, DLMSWeek dlmsWeek)
        {
            // Each weekday byte is used directly as a position in Days without a range check; it
            // matches DayId when days were stored in position order, as BuildDlmsDay writes them.
            calendar.SetDay(week, 0, calendar.Days[dlmsWeek.Monday]);
            calendar.SetDay(week, 1, calendar.Days[dlmsWeek.Tuesday]);
            calendar.SetDay(week, 2, calendar.Days[dlmsWeek.Wednesday]);
            calendar.SetDay(week, 3, calendar.Days[dlmsWeek.Thursday]);
            calendar.SetDay(week, 4, calendar.Days[dlmsWeek.Friday]);
            calendar.SetDay(week, 5, calendar.Days[dlmsWeek.Saturday]);
            calendar.SetDay(week, 6, calendar.Days[dlmsWeek.Sunday]);
        }

        private static void FillDays(Calendar calendar, TariffCalendar sunriseCalendar)
        {
            FillDays(calendar.DayProfile.Value, sunriseCalendar);
        }

        private static void FillDays(byte[] dayProfile, TariffCalendar calendar)
        {
            var days = new DLMSArray<DLMSDay>();
            days.Deserialize(dayProfile, 0);
            for (var i = 0; i < days.Items.Count; i++)
            {
                // Days are appended in profile order, which gives the positions that FillWeek
                // indexes.
                var day = calendar.AddDay();
                var dlmsDay = days.Items[i];
                FillDay(day, dlmsDay);
            }
        }

        /// <summary>
        /// Rebuilds hourly tariffs: each action marks its start hour, then fills forward, wrapping
        /// past the last hour, until it meets an hour marked earlier. Example with 24 hours and
        /// actions (0,1), (8,2), (20,1): the first fills 0–23 with 1, the second sets 8–23 to 2,
        /// the third sets 20–23 to 1.
        /// </summary>
        private static void FillDay(TariffDay day, DLMSDay dlmsDay)
        {
            var fills = Enumerable.Repeat(false, day.HoursTariffs.Length).ToArray();
            // The name comes from the stored DayId plus one, not from the day's position.
            day.Name = string.Concat(CommonResources.Day, " ", dlmsDay.DayId + 1);
            for (var i = 0; i < dlmsDay.DaySchedule.Items.Count; i++)
            {
                var action = dlmsDay.DaySchedule.Items[i];
                // An hour at or beyond HoursTariffs.Length throws an index error.
                var j = (int)action.StartTime.Hour;
                fills[j] = true;
                day.HoursTariffs[j] = action.ScriptSelector;
                // The modulo lets a late action continue into the early hours when no earlier
                // action marked them.
                j = (j + 1) % day.HoursTariffs.Length;
                for (; !fills[j]; j = (j + 1) % day.HoursTariffs.Length)
                {
                    day.HoursTariffs[j] = action.ScriptSelector;
                }
            }
        }
    }
}
