using Valnevia.Data.Space;
using Valnevia.Services.Space.Logic;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Channels;
using Xunit;

namespace Swift.Tests;

public class CoreTests
{
    private static async Task<ISwiftCore> Open(Valnevia.Services.Space.AddressSpace space)
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        return await SwiftCoreFactory.CreateCore(space, new SpaceLogic(space), new PushedCommands(), new Progress<Grid.ProgressStep>(), timeout.Token);
    }

    [Fact]
    public async Task CreateCore_AddsChannelRefusesUnknownSerialAndLoadsItBack()
    {
        var space = SwiftSpace.Create();
        space.Add(null, ObjectConsts.CommunicationRoot);
        var core = await Open(space);
        Assert.Empty(core.Channels);

        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.5") });
        // The device type comes from the serial through the HopeToDevice catalogue; an unknown serial is refused.
        Assert.Throws<Valnevia.Swift.Model.SwiftException>(() => core.AddDevice(channel, "999999000001", 16));
        Assert.Empty(channel.Devices);

        var reloaded = (TcpIpChannel)(await Open(space)).Channels.Single();
        Assert.Equal("10.0.0.5", reloaded.IpAddress.Value);
        Assert.Equal(4059, reloaded.Port.Value);
        Assert.Equal(1000, reloaded.DeviceSwitchTimeout.Value);
    }

    [Fact]
    public async Task TariffCalendars_AddFindRemove()
    {
        var space = SwiftSpace.Create();
        space.Add(null, ObjectConsts.CommunicationRoot);
        space.Add(null, ObjectConsts.TariffCalendarsRoot);
        var core = await Open(space);

        var data = new Valnevia.Data.Tariffs.TariffCalendar { Name = "Two-rate" };
        data.AddSeason(data.AddWeek(data.AddDay()));
        data.Days[0].HoursTariffs[8] = 2;
        var added = core.AddTariffCalendar(data);

        var loaded = (await Open(space)).TariffCalendars.Single();
        Assert.Equal("Two-rate", loaded.Name);
        Assert.Equal(2, loaded.Data.Days[0].HoursTariffs[8]);

        Valnevia.Swift.Model.Objects.Devices.Tariffs.CalendarConverter.ToDlmsData(data, out var days, out var weeks, out var seasons);
        Assert.Same(added, core.FindTariffCalendar(days, weeks, seasons));

        core.RemoveTariffCalendar(added);
        Assert.Empty(core.TariffCalendars);
        Assert.Empty((await Open(space)).TariffCalendars);
    }

    [Fact]
    public async Task Channels_ExportToXmlAndImportBack()
    {
        var space = SwiftSpace.Create();
        space.Add(null, ObjectConsts.CommunicationRoot);
        var core = await Open(space);
        var channel = (TcpIpChannel)core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.7"), new SimplePropertyValue(PropertyType.PORT, 5000) });
        var file = Path.Combine(Path.GetTempPath(), $"swift-export-{Guid.NewGuid():N}.xml");

        core.ExportObjects(true, file, new[] { new ModelChannel(channel, channel.Devices) }, new Progress<double>(), CancellationToken.None);
        Assert.Contains("10.0.0.7", File.ReadAllText(file));

        var other = SwiftSpace.Create();
        other.Add(null, ObjectConsts.CommunicationRoot);
        var target = await Open(other);
        target.ImportObjects(true, file, new Progress<double>(), CancellationToken.None);

        var imported = (TcpIpChannel)target.Channels.Single();
        Assert.Equal(("10.0.0.7", 5000), (imported.IpAddress.Value, imported.Port.Value));
    }
}
