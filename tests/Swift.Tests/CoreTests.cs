/*
 * Drives the Swift configurator core end to end over an in-process space: channels, devices,
 * tariff calendars, and XML export and import. Each change is made through one core and checked on
 * a second core loaded from the same space. Open lets the factory start its own command manager
 * from the storage. Reload builds another core over the same space with a PushedCommands manager,
 * so a value seen after Reload was written to the space and not just kept in the first core.
 */
using Valnevia.Data.Space;
using Valnevia.Services.Space.Logic;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Channels;
using Xunit;

namespace Swift.Tests;

public class CoreTests
{
    /// <summary> The configurator over a local space: commands go to the sandbox manager it starts
    /// (no sandbox process runs here, so the space has no channel yet when it starts). </summary>
    internal static async Task<ISwiftCore> Open(Valnevia.Services.Space.AddressSpace space, Valnevia.Space.Storage.ISpaceStorage storage)
    {
        // The 30-second token bounds core start-up. It is disposed when Open returns, after the
        // awaited creation finishes.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        return await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
    }

    /// <summary> The configurator loading the same space again, with its commands going to a given manager. </summary>
    internal static async Task<ISwiftCore> Reload(Valnevia.Services.Space.AddressSpace space, PushedCommands manager = null)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        // Unlike Open, Reload passes its own SpaceLogic and manager to the factory overload.
        return await SwiftCoreFactory.CreateCore(space, new SpaceLogic(space), manager ?? new PushedCommands(), new Progress<Grid.ProgressStep>(), timeout.Token);
    }

    [Fact]
    public async Task CreateCore_AddsChannelRefusesUnknownSerialAndLoadsItBack()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await Open(space, storage);
        Assert.Empty(core.Channels);

        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.5") });
        // The device type comes from the serial through the HopeToDevice catalogue; an unknown serial is refused.
        Assert.Throws<Valnevia.Swift.Model.SwiftException>(() => core.AddDevice(channel, "99999923010001", 16));
        // The refused add leaves no device behind on the channel.
        Assert.Empty(channel.Devices);

        var reloaded = (TcpIpChannel)(await Reload(space)).Channels.Single();
        Assert.Equal("10.0.0.5", reloaded.IpAddress.Value);
        // Neither port nor switch timeout was given when the channel was added, so 4059 and 1000
        // are the values a new channel gets.
        Assert.Equal(4059, reloaded.Port.Value);
        Assert.Equal(1000, reloaded.DeviceSwitchTimeout.Value);
    }

    [Fact]
    public async Task TariffCalendars_AddFindRemove()
    {
        var space = SwiftSpace.Create(out var storage);
        // Calendars are stored under this root, which is added before the core opens.
        space.Add(null, ObjectConsts.TariffCalendarsRoot);
        var core = await Open(space, storage);

        var data = new Valnevia.Data.Tariffs.TariffCalendar { Name = "Two-rate" };
        data.AddSeason(data.AddWeek(data.AddDay()));
        // The calendar gets one day, one week and one season. Hour 8 of that day gets tariff 2, so
        // the reload can show the value was stored.
        data.Days[0].HoursTariffs[8] = 2;
        var added = core.AddTariffCalendar(data);

        var loaded = (await Reload(space)).TariffCalendars.Single();
        Assert.Equal("Two-rate", loaded.Name);
        Assert.Equal(2, loaded.Data.Days[0].HoursTariffs[8]);

        Valnevia.Swift.Model.Objects.Devices.Tariffs.CalendarConverter.ToDlmsData(data, out var days, out var weeks, out var seasons);
        // Converting the same data to meter bytes finds the stored calendar by its content, as a
        // meter read would.
        Assert.Same(added, core.FindTariffCalendar(days, weeks, seasons));

        core.RemoveTariffCalendar(added);
        Assert.Empty(core.TariffCalendars);
        Assert.Empty((await Reload(space)).TariffCalendars);
    }

    [Fact]
    public async Task ChannelsWithDevices_ExportToXmlAndImportBack()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await Open(space, storage);
        var channel = (TcpIpChannel)core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.7"), new SimplePropertyValue(PropertyType.PORT, 5000) });
        core.AddDevice(channel, "42935923010001", 21);
        var file = Path.Combine(Path.GetTempPath(), $"swift-export-{Guid.NewGuid():N}.xml");

        // The export holds this one channel and its devices; the only check on the file is that it
        // contains the IP text.
        core.ExportObjects(true, file, new[] { new ModelChannel(channel, channel.Devices) }, new Progress<double>(), CancellationToken.None);
        Assert.Contains("10.0.0.7", File.ReadAllText(file));

        var other = SwiftSpace.Create(out var otherStorage);
        // The importing space starts with only a communication root, which takes the imported
        // channel.
        other.Add(null, ObjectConsts.CommunicationRoot);
        var target = await Open(other, otherStorage);
        target.ImportObjects(true, file, new Progress<double>(), CancellationToken.None);

        var imported = (TcpIpChannel)target.Channels.Single();
        Assert.Equal(("10.0.0.7", 5000), (imported.IpAddress.Value, imported.Port.Value));
        var device = imported.Devices.Single();
        // The device's type comes back as ValneviaC04 and its serial survives the trip through the
        // file.
        Assert.Equal((ObjectConsts.ValneviaC04, "42935923010001"), ((ObjectConsts)device.DeviceDefinition.ID, device.Common.SerialNumber.Value));
    }

    [Fact]
    public async Task Devices_AddByCatalogueSerialAndRemove()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await Open(space, storage);
        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>());

        // The catalogue maps this serial to ValneviaC04, and 21 is the device address entered.
        var device = core.AddDevice(channel, "42935923010001", 21);

        Assert.Equal(ObjectConsts.ValneviaC04, (ObjectConsts)device.DeviceDefinition.ID);
        Assert.Equal(21, device.Common.DeviceAddress.Value);
        var reloaded = (await Reload(space)).Channels.Single().Devices.Single();
        Assert.Equal(("42935923010001", 21), (reloaded.Common.SerialNumber.Value, reloaded.Common.DeviceAddress.Value));
        // The address entered is the agent's device address the tree shows.
        Assert.Equal(21, reloaded.Address.Value);

        core.RemoveDevice(device);
        Assert.Empty(channel.Devices);
        Assert.Empty((await Reload(space)).Channels.Single().Devices);
    }
}
