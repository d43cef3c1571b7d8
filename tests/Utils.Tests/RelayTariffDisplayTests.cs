/*
 * Tests for relay schedules, tariff calendars, display settings and address names. Each test
 * builds its object in code and then either saves it to a stream and loads it back, or runs it
 * through the schedule checker. RoundTrip hands a save method and a load method the same rewound
 * MemoryStream. Errors reduces checker results to their message strings so the tests can match
 * exact texts.
 */
using Valnevia.Data.Address;
using Valnevia.Data.Display;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Data.Space;
using Valnevia.Data.Tariffs;
using Xunit;

namespace Utils.Tests;

public class RelayTariffDisplayTests
{
    /// <summary>
    /// Position is reset to 0 between save and load, because otherwise the loader would start
    /// reading at the end of what was just written. The stream is disposed as soon as load returns,
    /// so the loaded object must not keep reading from it.
    /// </summary>
    private static T RoundTrip<T>(Action<Stream> save, Func<Stream, T> load)
    {
        using var ms = new MemoryStream();
        save(ms);
        ms.Position = 0;
        return load(ms);
    }

    /// <summary>
    /// Passes the minimum and maximum schedule periods from Consts and keeps only ErrorMessage, so
    /// assertions compare exact text.
    /// </summary>
    private static string[] Errors(Schedule s) =>
        ScheduleChecker.GetScheduleErrors(s, Consts.MinSchedulePeriod, Consts.MaxSchedulePeriod).Select(e => e.ErrorMessage).ToArray();

    [Fact]
    public void Relay_schedule_round_trips_through_xml_and_passes_the_checks()
    {
        // The second and third arguments are the switch-on and switch-off times:
        // loaded[0].SwitchOffTime comes back as 06:00, and equal times are refused in the
        // generation test.
        var schedule = Schedule.Generate(5, new TimeSpan(18, 0, 0), new TimeSpan(6, 0, 0));
        schedule.Name = "Улица";
        Assert.Empty(Errors(schedule));

        var loaded = RoundTrip(schedule.SaveTo, Schedule.LoadFrom);
        Assert.Equal(schedule, loaded);
        Assert.Equal("Улица", loaded.Name);
        Assert.Equal(new TimeSpan(6, 0, 0), loaded[0].SwitchOffTime);
        // Picks the February record that begins on the 26th. Its End is the last second of the
        // 28th, so the record closes inside February.
        Assert.Equal(new DateTime(2000, 2, 28, 23, 59, 59), loaded.Records.Single(r => r.End.Month == 2 && r.Begin.Day == 26).End);
    }

    [Fact]
    public void Schedule_checker_reports_bad_records_and_night_modes()
    {
        var schedule = Schedule.Generate(5, new TimeSpan(18, 0, 0), new TimeSpan(6, 0, 0));
        // Each change is aimed at a message: equal on and off times here, an End the checker
        // places outside its month next, and night modes 1 and 2 both enabled with ranges it finds
        // overlapping.
        schedule[0].SwitchOnTime = schedule[0].SwitchOffTime;
        schedule[1].End = new DateTime(2000, 2, 3);
        schedule.NightMode1.SwitchOffPhaseA = true;
        schedule.NightMode2.SwitchOffPhaseA = true;
        schedule.NightMode2.Range = new DateRange(new DateTime(2000, 3, 1), new DateTime(2000, 7, 31));

        // Contains is used instead of an exact comparison, since the same changes may produce
        // further messages.
        var errors = Errors(schedule);
        Assert.Contains("Время включения внешних цепей не может равняться времени отключения", errors);
        Assert.Contains("Начало и конец должны быть в одном месяце", errors);
        Assert.Contains("Период записи расписания должен входить в один из периодов дат ночных режимов", errors);
        Assert.Contains("Диапазоны ночных режимов 1 и 2 перекрываются", errors);
        Assert.Contains("Запись расписания не согласуется с ночным режимом №1", errors);
    }

    [Fact]
    public void Schedule_checker_checks_night_modes_after_a_disabled_one()
    {
        // Night mode 1 stays disabled, and the checker still goes on to check modes 2 and 3.
        var schedule = Schedule.Generate(5, new TimeSpan(18, 0, 0), new TimeSpan(6, 0, 0));
        schedule.NightMode2.SwitchOffPhaseA = true;
        schedule.NightMode2.Range = new DateRange(new DateTime(2000, 5, 1), new DateTime(2000, 5, 31));
        // Mode 2 switches off at 07:00 and on at 08:00 during May. The generated records switch
        // off at 06:00 and on at 18:00, and the checker reports this as inconsistent with mode 2.
        schedule.NightMode2.SwitchOffTime = new TimeSpan(7, 0, 0);
        schedule.NightMode2.SwitchOnTime = new TimeSpan(8, 0, 0);
        schedule.NightMode3.SwitchOffPhaseA = true;
        // WholeYear covers May, so mode 3 overlaps mode 2.
        schedule.NightMode3.Range = DateRange.WholeYear;

        var errors = Errors(schedule);
        Assert.Contains("Запись расписания не согласуется с ночным режимом №2", errors);
        Assert.Contains("Диапазоны ночных режимов 2 и 3 перекрываются", errors);
    }

    [Fact]
    public void Schedule_generation_rejects_bad_arguments()
    {
        // 11 is outside the range accepted for the first argument and raises
        // ArgumentOutOfRangeException. Equal on and off times raise a plain ArgumentException
        // whose message begins with the switch-on time.
        Assert.Throws<ArgumentOutOfRangeException>(() => Schedule.Generate(11, TimeSpan.FromHours(18), TimeSpan.FromHours(6)));
        var e = Assert.Throws<ArgumentException>(() => Schedule.Generate(5, TimeSpan.FromHours(6), TimeSpan.FromHours(6)));
        Assert.StartsWith("Время включения", e.Message);
    }

    [Fact]
    public void Tariff_calendar_round_trips_through_xml()
    {
        var calendar = new TariffCalendar { Name = "Двухтарифный" };
        // AddWeek fills the week with the given day: after loading, index 5 still holds workday
        // while SetDay has put weekend at index 6.
        var workday = calendar.AddDay();
        workday.Name = "Будни";
        workday.HoursTariffs[7] = 2;
        var weekend = calendar.AddDay();
        var week = calendar.AddWeek(workday);
        calendar.SetDay(week, 6, weekend);
        var season = calendar.AddSeason(week);
        season.StartTime = new DateTime(2000, 4, 1);

        var loaded = RoundTrip(calendar.SaveTo, TariffCalendar.LoadFrom);
        Assert.Equal("Двухтарифный", loaded.Name);
        Assert.Equal(2, loaded.Days[0].HoursTariffs[7]);
        // Assert.Same, not Equal: loading restores links as references to the calendar's own day
        // and week objects, not separate copies.
        Assert.Same(loaded.Days[1], loaded.Weeks[0].Days[6]);
        Assert.Same(loaded.Days[0], loaded.Weeks[0].Days[5]);
        Assert.Same(loaded.Weeks[0], loaded.Seasons[0].Week);
        Assert.Equal(new DateTime(2000, 4, 1), loaded.Seasons[0].StartTime);
    }

    [Fact]
    public void Tariff_calendar_keeps_its_links()
    {
        var calendar = new TariffCalendar();
        var day = calendar.AddDay();
        var week = calendar.AddWeek(day);
        calendar.AddSeason(week);
        // Removal is refused while links exist, since the week uses the day and the season uses
        // the week, and each refusal has its own message. AddWeek also refuses a day never added
        // to this calendar.
        Assert.Equal("День нельзя удалить, так как существуют активные прямые связи",
            Assert.Throws<InvalidOperationException>(() => calendar.RemoveDay(day)).Message);
        Assert.Equal("Неделя не может быть удалена, так как использована в активных прямых связях",
            Assert.Throws<InvalidOperationException>(() => calendar.RemoveWeek(week)).Message);
        Assert.Throws<InvalidOperationException>(() => calendar.AddWeek(new TariffDay()));
    }

    [Fact]
    public void Display_config_round_trips_through_xml()
    {
        // Ids keeps its order through the round trip, as the sequence comparison below requires.
        var config = new ConfigDisplay { Name = "Дисплей", Ids = new[] { Measures.Ua, Measures.Ia, Measures.PowerS } };
        var loaded = RoundTrip(config.SaveTo, ConfigDisplay.LoadFrom);
        Assert.Equal("Дисплей", loaded.Name);
        Assert.Equal(config.Ids, loaded.Ids);
        // A null stream is rejected with ArgumentNullException. The cast fixes which LoadFrom
        // parameter type the null is passed as.
        Assert.Throws<ArgumentNullException>(() => ConfigDisplay.LoadFrom((Stream)null));
    }

    [Fact]
    public void Address_names_use_the_short_words()
    {
        // For an apartment house the street is followed by house, building and flat with short
        // words. GetStreetName puts the street word before the name. For an electrical
        // installation only the name is kept and the other parts are dropped.
        Assert.Equal("Ленина, д. 5, кор. 2, кв. 7", AddressUtils.GetLocationName("Ленина", "5", "2", "7", BuildingType.ApartamentHouse));
        Assert.Equal("ул. Ленина", AddressUtils.GetStreetName("Ленина"));
        Assert.Equal("ТП-3", AddressUtils.GetLocationName("ТП-3", "2", null, BuildingType.Electroinstallation));
    }
}
