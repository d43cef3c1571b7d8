/*
 * Tests the configurator's stores for display configurations and yearly relay schedules against a
 * throwaway Swift space. Items are added, matched back from the bytes a meter would return,
 * checked on a core reloaded from the same space, and removed. The root object each store uses is
 * added to the space before the core opens.
 */
using Valnevia.Data.Display;
using Valnevia.Data.Schedule.Relay;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Xunit;

namespace Swift.Tests;

public class ConfigTests
{
    [Fact]
    public async Task DisplayConfigs_AddFindByDeviceBytesAndRemove()
    {
        var space = SwiftSpace.Create(out var storage);
        space.Add(null, ObjectConsts.ConfigsDisplayRoot);
        var core = await CoreTests.Open(space, storage);
        // A device is needed because display bytes are both built and matched per device.
        var device = core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        var added = core.AddConfigsDispaly(new ConfigDisplay { Name = "Energy", Ids = new[] { Measures.WhEffective, Measures.We1, Measures.UaMin } });

        // The bytes the meter keeps: an array of capture object definitions.
        DisplayConfigsConverter.ToDlmsData(added.Data, device, out var bytes);
        Assert.Equal(new[] { Measures.WhEffective, Measures.We1, Measures.UaMin }, DisplayConfigsConverter.ToSunriseModel(bytes).Ids);
        Assert.Same(added, core.FindConfigsDisplay(bytes, device));
        Assert.Equal("Energy", (await CoreTests.Reload(space)).DisplayConfigs.Single().Name);

        core.RemoveConfigsDispaly(added);
        Assert.Null(core.FindConfigsDisplay(bytes, device));
        Assert.Empty((await CoreTests.Reload(space)).DisplayConfigs);
    }

    [Fact]
    public async Task YearSchedules_AddFindShiftedAndRemove()
    {
        var space = SwiftSpace.Create(out var storage);
        space.Add(null, ObjectConsts.YearRelayScheduleRoot);
        var manager = (await CoreTests.Open(space, storage)).YearScheduleManager;
        // A schedule as a meter keeps it (one night mode over the year), saved under a name.
        var added = manager.Add("Street", ScheduleConverter.ToSunriseModel(MeterBytes(new TimeSpan(18, 0, 0), new TimeSpan(7, 0, 0))));
        // Add with no arguments also returns a new schedule.
        Assert.NotNull(manager.Add());

        // A meter's table whose times are all shifted by the same amounts is the same schedule.
        Assert.Same(added, manager.FindByData(MeterBytes(new TimeSpan(18, 0, 0), new TimeSpan(7, 0, 0)), out var off, out var on));
        Assert.Equal((TimeSpan.Zero, TimeSpan.Zero), (off, on));
        // Moving switch-on from 18:00 to 18:20 and switch-off from 07:00 to 06:50 still matches
        // the stored schedule. The shifts come back as +20 minutes for on and -10 for off.
        Assert.Same(added, manager.FindByData(MeterBytes(new TimeSpan(18, 20, 0), new TimeSpan(6, 50, 0)), out off, out on));
        Assert.Equal((TimeSpan.FromMinutes(-10), TimeSpan.FromMinutes(20)), (off, on));
        // Moving switch-on alone by two hours finds no schedule, and FindByData returns null.
        Assert.Null(manager.FindByData(MeterBytes(new TimeSpan(20, 0, 0), new TimeSpan(7, 0, 0)), out _, out _));
        Assert.Contains((await CoreTests.Reload(space)).YearScheduleManager.Schedules, s => s.Name == "Street");

        manager.Remove(added);
        Assert.DoesNotContain((await CoreTests.Reload(space)).YearScheduleManager.Schedules, s => s.Name == "Street");
    }

    /// <summary>
    /// Builds the byte table a meter holds from a schedule generated for the given switch times,
    /// going through the Swift records as the converter does.
    /// </summary>
    private static byte[] MeterBytes(TimeSpan switchOn, TimeSpan switchOff) =>
        ScheduleConverter.ToDlmsData(ScheduleConverter.ToSwiftRecords(Schedule.Generate(10, switchOn, switchOff)));
}
