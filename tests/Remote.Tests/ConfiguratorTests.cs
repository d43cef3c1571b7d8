using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using Valnevia.Commands;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Wpf.ViewModel;
using Xunit;
using Resources = Valnevia.Swift.Strings.Properties.Resources;

namespace Remote.Tests;

/// <summary>
/// The configurator's remote mode (021's view models, as its work-mode window runs them) against
/// the Sunrise stand-in, started as the README says in its own process on a free port of this
/// machine. One class: the server settings are shared.
/// </summary>
public class ConfiguratorTests
{
    static ConfiguratorTests()
    {
        // The configurator's own dictionary, made from the shipped scripts in a folder of this run.
        Valnevia.Swift.Wpf.Properties.Settings.Default.SwiftFolder = Path.Combine(Path.GetTempPath(), $"swift-remote-{Guid.NewGuid():N}");
    }

    private static StandIn StartServer(int? dictionaryVersion, params string[] channels)
    {
        var server = new StandIn(dictionaryVersion, channels);
        Settings.Sunrise.Host = "localhost";
        Settings.Sunrise.Port = server.Port;
        return server;
    }

    private static void Until(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(30)));

    /// <summary> Waits for the command's end, which must be ready (else its state and status say why). </summary>
    private static void EndsReady(ISwiftCommand command)
    {
        Until(() => command.State is not (CommandResult.Waiting or CommandResult.Processing));
        Assert.True(command.State == CommandResult.Ready, $"{command.State}: {command.Status}");
    }

    /// <summary> The channel list of the work-mode window's channel choice. </summary>
    private static SunriseChannelViewModel[] Channels()
    {
        var select = new SelectSunriseChannelViewModel();
        Until(() => select.ChannelsListRecieved);
        return select.Channels.ToArray();
    }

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
            Assert.Equal(new[] { "Line A", "Line B" }, Channels().Select(c => c.Name).OrderBy(n => n));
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
        var lineB = Channels().Single(c => c.Name == "Line B").Id;

        var core = RemoteStart(lineB);
        var channel = Assert.Single(core.Channels);
        Assert.Equal("Line B", channel.Name);
        var device = core.AddDevice(channel, "42935923010001", 21);
        device.Common.MeteringPointName.Value = "Feeder 7";

        // A device added and a parameter written in the configurator are in the stand-in's space: a
        // new remote start loads the chosen channel with them (property values once the space's write
        // queue has run).
        ISwiftCore reloaded = null;
        Until(() => Assert.Single((reloaded = RemoteStart(lineB)).Channels.Single().Devices).Common.MeteringPointName.Value == "Feeder 7");
        var loaded = reloaded.Channels.Single().Devices.Single();

        // Commands go to the stand-in, which answers for the meter: the value written reads back.
        var address = new[] { loaded.Common.MeteringPointName.Address };
        var write = reloaded.WriteParameters(loaded, address, _ => { });
        EndsReady(write);
        loaded.Common.MeteringPointName.Value = "Other";
        var read = reloaded.ReadParameters(loaded, address, _ => { });
        EndsReady(read);
        Assert.Equal("Feeder 7", loaded.Common.MeteringPointName.Value);
    }

    /// <summary> The stand-in's process, started as the README says; it prints its port once it serves. Killed on Dispose. </summary>
    private sealed class StandIn : IDisposable
    {
        private static readonly string Dll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/SunriseStandIn/bin",
            new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net8.0", "SunriseStandIn.dll"));

        private readonly Process _process;

        public StandIn(int? dictionaryVersion, string[] channels)
        {
            var args = new List<string> { Dll, "localhost", "0", Path.Combine(Path.GetTempPath(), $"sunrise-{Guid.NewGuid():N}.sqlite") };
            if (dictionaryVersion != null)
                args.AddRange(["--dictionary-version", dictionaryVersion.ToString()]);
            _process = Process.Start(new ProcessStartInfo("dotnet", args.Concat(channels)) { RedirectStandardOutput = true })!;
            var line = _process.StandardOutput.ReadLineAsync();
            if (line.Wait(TimeSpan.FromSeconds(60)) && int.TryParse(line.Result, out var port))
            {
                Port = port;
                return;
            }
            Dispose();
            Assert.Fail("The stand-in printed no port.");
        }

        public int Port { get; }

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
        }
    }
}
