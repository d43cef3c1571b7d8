using System.Net.Sockets;
using System.Reflection;
using Grid;
using SunriseStandIn;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Wpf.ViewModel;
using Xunit;
using Resources = Valnevia.Swift.Strings.Properties.Resources;

namespace Remote.Tests;

/// <summary>
/// The configurator's remote mode (021's view models, as its work-mode window runs them) against
/// the Sunrise stand-in on a free port of this machine. One class: the server settings are shared.
/// </summary>
public class ConfiguratorTests
{
    static ConfiguratorTests()
    {
        // The configurator's own dictionary, made from the shipped scripts in a folder of this run.
        Valnevia.Swift.Wpf.Properties.Settings.Default.SwiftFolder = Path.Combine(Path.GetTempPath(), $"swift-remote-{Guid.NewGuid():N}");
    }

    private static SunriseServer StartServer(int? dictionaryVersion, params string[] channels)
    {
        var server = new SunriseServer("localhost", 0, Path.Combine(Path.GetTempPath(), $"sunrise-{Guid.NewGuid():N}.sqlite"), channels, dictionaryVersion);
        Settings.Sunrise.Host = "localhost";
        Settings.Sunrise.Port = server.Port;
        return server;
    }

    private static void Until(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(30)));

    private static IEnumerable<Valnevia.Services.Space.SpaceObject> Tree(Valnevia.Services.Space.SpaceObject o) =>
        new[] { o }.Concat(o.Children(Relation.Any).SelectMany(Tree));

    /// <summary> The remote start of the work-mode window on the chosen channel; the core it made. </summary>
    private static ISwiftCore RemoteStart(int channelId)
    {
        Settings.Sunrise.ChannelId = channelId;
        var start = new StartViewModel(Settings.Sunrise);
        Until(() => !start.Loading);
        return Assert.IsAssignableFrom<ISwiftCore>(typeof(StartViewModel).GetField("_core", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(start));
    }

    [Fact]
    public void ConnectionCheck_GoodOnTheStandInBadOnAClosedPort()
    {
        using var server = StartServer(null, "Line A");
        Settings.Sunrise.Port = 0;
        var check = new SunriseConnectionConfigViewModel { Host = "localhost" };

        check.Port = server.Port;
        Until(() => check.CanConfirm);
        Assert.Equal(Common.Strings.Properties.Resources.Ok, check.ConnectionState);

        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var closed = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        check.Port = closed;
        Until(() => check.ConnectionState == Common.Strings.Properties.Resources.Error);
        Assert.False(check.CanConfirm);
    }

    [Fact]
    public void ChannelList_ShowsTheStandInsChannelsAndRefusesAnOlderDictionary()
    {
        using (StartServer(null, "Line A", "Line B"))
        {
            var select = new SelectSunriseChannelViewModel();
            Until(() => select.ChannelsListRecieved);
            Assert.Equal(new[] { "Line A", "Line B" }, select.Channels.Select(c => c.Name).OrderBy(n => n));
        }

        using (StartServer(0, "Line A"))
        {
            var select = new SelectSunriseChannelViewModel();
            var refused = string.Format(Resources.UnsupportedSunriseDictionaryVersion, 1);
            Until(() => select.State == refused);
            Assert.False(select.ChannelsListRecieved);
        }
    }

    [Fact]
    public void RemoteStart_LoadsTheChannelsDevices_EditsReachTheStandIn_CommandsAreAnswered()
    {
        using var server = StartServer(null, "Line A", "Line B");
        var lineB = server.Space.Root(ObjectConsts.CommunicationsRoot).Children().Single(c => c.Name == "Line B");

        // A device added and a parameter written in the configurator are in the stand-in's space
        // (property values once the space's write queue has run).
        var core = RemoteStart(lineB.Id);
        var channel = Assert.Single(core.Channels);
        Assert.Equal("Line B", channel.Name);
        var device = core.AddDevice(channel, "42935923010001", 21);
        device.Common.MeteringPointName.Value = "Feeder 7";
        Until(() =>
        {
            server.Space.ClearCache();
            var agents = server.Space.GetObjectById(lineB.Id).Children().Where(c => c.IsAgent()).ToArray();
            return agents.Length == 1 && Tree(agents[0]).SelectMany(o => o.Properties).Any(p =>
                p.Definition.Type == device.Common.MeteringPointName.Definition.Type && Equals(p.Value, "Feeder 7"));
        });

        // A new remote start loads the chosen channel with its device from the stand-in.
        var reloaded = RemoteStart(lineB.Id);
        var loaded = Assert.Single(Assert.Single(reloaded.Channels).Devices);
        Assert.Equal("Feeder 7", loaded.Common.MeteringPointName.Value);

        // Commands go to the stand-in, which answers for the meter: the value written reads back.
        var address = new[] { loaded.Common.MeteringPointName.Address };
        var write = reloaded.WriteParameters(loaded, address, _ => { });
        Until(() => write.State == CommandResult.Ready);
        loaded.Common.MeteringPointName.Value = "Other";
        var read = reloaded.ReadParameters(loaded, address, _ => { });
        Until(() => read.State == CommandResult.Ready);
        Assert.Equal("Feeder 7", loaded.Common.MeteringPointName.Value);
    }
}
