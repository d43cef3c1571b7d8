/*
 * Round-trips tariff calendars and yearly relay schedules through the converters between the app's
 * models and the byte arrays a meter stores. Also checks the inputs the converters refuse and how
 * a night mode that crosses midnight is encoded.
 */
using Valnevia.Data.Schedule.Relay;
using Valnevia.Data.Tariffs;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Xunit;

namespace Swift.Tests;

public class ConverterTests
{
    [Fact]
    public void TariffCalendar_DlmsBytesRoundTrip()
    {
        var calendar = new TariffCalendar { Name = "T" };
        var workday = calendar.AddDay();
        // Tariff 1 runs from 07:00 to 23:00 and tariff 2 otherwise, which gives the workday two
        // switches.
        for (var h = 0; h < 24; h++)
            workday.HoursTariffs[h] = h >= 7 && h < 23 ? 1 : 2;
        var weekend = calendar.AddDay();
        Array.Fill(weekend.HoursTariffs, 2);
        var week = calendar.AddWeek(workday);
        // Week positions 5 and 6 take the weekend day. The other five keep the workday the week
        // was created with, as the assertion on the week's day indexes shows.
        calendar.SetDay(week, 5, weekend);
        calendar.SetDay(week, 6, weekend);
        var season = calendar.AddSeason(week);
        season.StartTime = new DateTime(2000, 4, 1);

        CalendarConverter.ToDlmsData(calendar, out var days, out var weeks, out var seasons);
        var back = CalendarConverter.ToSunriseModel(days, weeks, seasons);

        Assert.Equal(2, back.Days.Count);
        Assert.Equal(workday.HoursTariffs, back.Days[0].HoursTariffs);
        Assert.Equal(weekend.HoursTariffs, back.Days[1].HoursTariffs);
        // Days come back in the order they were added, so index 0 is the workday and index 1 the
        // weekend.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1 }, back.Weeks.Single().Days.Select(d => back.Days.IndexOf(d)));
        Assert.Equal(new DateTime(2000, 4, 1), back.Seasons.Single().StartTime);
    }

    [Fact]
    public void TariffCalendar_TooManySwitchesPerDayAndBadBytesAreRefused()
    {
        var calendar = new TariffCalendar();
        var day = calendar.AddDay();
        // Alternating tariffs every hour gives 24 switches in one day, which ToDlmsData refuses
        // with SwiftException.
        for (var h = 0; h < 24; h++)
            day.HoursTariffs[h] = h % 2 + 1;
        calendar.AddSeason(calendar.AddWeek(day));

        Assert.Throws<SwiftException>(() => CalendarConverter.ToDlmsData(calendar, out _, out _, out _));
        // Malformed byte arrays are refused with the same exception.
        Assert.Throws<SwiftException>(() => CalendarConverter.ToSunriseModel(new byte[] { 1, 2 }, new byte[] { 1 }, new byte[] { 1 }));
    }

    [Fact]
    public void YearRelaySchedule_DlmsBytesRoundTrip()
    {
        var schedule = Schedule.Generate(10, new TimeSpan(18, 0, 0), new TimeSpan(7, 30, 0));
        schedule.NightMode1.SwitchOffPhaseA = true;

        var bytes = ScheduleConverter.ToDlmsData(ScheduleConverter.ToSwiftRecords(schedule));
        var back = ScheduleConverter.ToSunriseModel(bytes);

        // The meter's table holds the periods' dates and switch times and one night mode.
        Assert.Equal(schedule.Records.Select(r => (r.Begin, r.End, r.SwitchOffTime, r.SwitchOnTime)),
            back.Records.Select(r => (r.Begin, r.End, r.SwitchOffTime, r.SwitchOnTime)));
        // The test sets none of these night mode times, so 02:00 off and 04:00 on are what the
        // generated schedule carries through the round trip. Phase A comes back switched off as
        // set, and phase B does not.
        Assert.Equal((new TimeSpan(2, 0, 0), new TimeSpan(4, 0, 0), true, false),
            (back.NightMode1.SwitchOffTime, back.NightMode1.SwitchOnTime, back.NightMode1.SwitchOffPhaseA, back.NightMode1.SwitchOffPhaseB));
    }

    [Fact]
    public void YearRelaySchedule_NightModeOverMidnightKeepsItsSwitchOffWindow()
    {
        var schedule = Schedule.Generate(10, new TimeSpan(18, 0, 0), new TimeSpan(7, 30, 0));
        schedule.NightMode1.SwitchOffTime = new TimeSpan(23, 0, 0);
        schedule.NightMode1.SwitchOnTime = new TimeSpan(5, 0, 0);

        // Off at 23:00 and on again at 05:00 the next day: six hours, less the last minute.
        Assert.Equal(359, ScheduleConverter.ToSwiftRecords(schedule).First().ValidityWindow);
    }
}
