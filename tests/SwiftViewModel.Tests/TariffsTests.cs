using Valnevia.Data.Space;
using Valnevia.Data.Tariffs;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Tariffs;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Base.Devices;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary>
/// Tariff calendars of a selected device. The calendar repository dialog itself (its menu holds
/// key shortcuts, its day grid WPF cells) and the debounced detection (dispatcher) need WPF.
/// </summary>
public class TariffsTests
{
    [Fact]
    public async Task StoredCalendar_SetAsPassive_AndRecognisedAsActive()
    {
        var core = await TestCore.Local(ObjectConsts.TariffCalendarsRoot);
        var data = new TariffCalendar { Name = "Two-rate" };
        var weekday = data.AddDay();
        var weekend = data.AddDay();
        weekday.HoursTariffs[8] = 2;
        var week = data.AddWeek(weekday);
        data.SetDay(week, 6, weekend);
        data.AddSeason(week);
        var stored = core.AddTariffCalendar(data);
        CalendarConverter.ToDlmsData(data, out var days, out var weeks, out var seasons);

        var main = new MainViewModel(core, new Queue<string>());
        try
        {
            var device = TestCore.AddC04(core, main);
            main.Select(new DeviceViewModel(device, (o, e) => { }));
            var tariffs = main.DeviceConfiguration.ValneviaC04.Tariffs;

            // Chosen as the passive calendar: the device's passive profiles take its DLMS form.
            Assert.Contains(data, tariffs.PassiveTariffCalendar.TariffCalendars);
            tariffs.PassiveTariffCalendar.SelectedTariffCalendar = data;
            Assert.Equal(days, device.Tariffs.PassiveTariff.DayProfile.Value);
            Assert.Equal(weeks, device.Tariffs.PassiveTariff.WeekProfile.Value);
            Assert.Equal(seasons, device.Tariffs.PassiveTariff.SeasonProfile.Value);

            // Active profiles read from the device: the stored calendar they match is shown.
            var active = device.Tariffs.ActiveTariff;
            active.DayProfile.SetValue(days, DateTimeOffset.Now);
            active.WeekProfile.SetValue(weeks, DateTimeOffset.Now);
            active.SeasonProfile.SetValue(seasons, DateTimeOffset.Now);
            tariffs.ActiveTariffCalendar.DetectActiveTariffCalendar();
            Assert.Same(stored.Data, tariffs.ActiveTariffCalendar.Calendar);
            Assert.Equal("Two-rate", tariffs.ActiveTariffCalendar.CalendarName);

            // Profiles of no stored calendar: converted from the device and named unknown.
            var other = new TariffCalendar();
            var day = other.AddDay();
            day.HoursTariffs[9] = 3;
            other.AddSeason(other.AddWeek(day));
            CalendarConverter.ToDlmsData(other, out days, out weeks, out seasons);
            active.DayProfile.SetValue(days, DateTimeOffset.Now);
            active.WeekProfile.SetValue(weeks, DateTimeOffset.Now);
            active.SeasonProfile.SetValue(seasons, DateTimeOffset.Now);
            tariffs.ActiveTariffCalendar.DetectActiveTariffCalendar();
            Assert.NotSame(stored.Data, tariffs.ActiveTariffCalendar.Calendar);
            Assert.Equal(3, tariffs.ActiveTariffCalendar.Calendar.Days[0].HoursTariffs[9]);
            Assert.Equal(Common.Strings.Properties.Resources.UnknownTariffCalendar, tariffs.ActiveTariffCalendar.CalendarName);
        }
        finally
        {
            // Stops the detection timers the value changes started (their callback needs the dispatcher).
            main.Cleanup();
        }
    }
}
