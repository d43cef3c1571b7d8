/*
 * Runs the configurator against a real sandbox process launched from the SandboxStandIn build
 * folder. Each test makes that folder the current directory, and Dispose restores the old one.
 * Tests save a meter into a space, open a core that runs its own sandbox manager, then write,
 * read, sync time, reconnect a relay or kill the process. They wait up to 30 seconds for results
 * on the model's parameters and commands. The static constructor sends journal warnings to an
 * in-memory log target. Process lookup reads /proc.
 */
using System.Diagnostics;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Targets;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Xunit;

namespace Swift.Tests;

/// <summary> Run alone: the sandbox manager starts ./start_server.sh from the process's current folder. </summary>
[CollectionDefinition(nameof(SandboxTests), DisableParallelization = true)]
public class SandboxCollection { }

/// <summary>
/// The configurator with its own sandbox manager (SwiftCore.RunSandbox), which starts the sandbox
/// stand-in through ./start_server.sh from the current folder and pushes each command to it.
/// </summary>
[Collection(nameof(SandboxTests))]
public sealed class SandboxTests : IDisposable
{
    /// <summary>
    /// The path goes five levels up from the test output folder and then into the SandboxStandIn
    /// output, with the same configuration folder name and net8.0. For an output folder ending in
    /// bin/Debug/net8.0, the parent name is Debug, and the path ends in
    /// stubs/SandboxStandIn/bin/Debug/net8.0.
    /// </summary>
    private static readonly string StandInDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "../../../../../stubs/SandboxStandIn/bin", new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net8.0"));

    /// <summary> The configurator's log, as far as the sandbox manager's journal writes to it. </summary>
    private static readonly MemoryTarget Journal = new("journal") { Layout = "${message}" };

    private readonly string _previousDir = Directory.GetCurrentDirectory();
    /// <summary>
    /// Dispose shuts this core down, so a test that opens a core must store it here.
    /// </summary>
    private ISwiftCore _core;

    static SandboxTests()
    {
        var config = LogManager.Configuration ?? new LoggingConfiguration();
        // Only Warn to Fatal entries from the logger named Grid.SandboxJournalWriter reach
        // Journal. Any configuration already present is extended rather than replaced.
        config.AddRule(NLog.LogLevel.Warn, NLog.LogLevel.Fatal, Journal, "Grid.SandboxJournalWriter");
        LogManager.Configuration = config;
    }

    /// <summary>
    /// The current directory is process-wide. That is why the collection turns off parallel runs
    /// while each test points it at the folder holding start_server.sh.
    /// </summary>
    public SandboxTests() => Directory.SetCurrentDirectory(StandInDir);

    public void Dispose()
    {
        _core?.Shutdown();
        Directory.SetCurrentDirectory(_previousDir);
    }

    /// <summary> A saved TCP/IP channel with a C04 meter, opened by the configurator with its sandbox. </summary>
    private async Task<Device> OpenWithMeter()
    {
        var space = SwiftSpace.Create(out var storage);
        var setup = await CoreTests.Open(space, storage);
        setup.AddDevice(setup.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        // The first core only writes the channel and meter to the space and is shut down. The
        // second core, kept in _core, opens the saved space with the meter already in it.
        setup.Shutdown();
        _core = await CoreTests.Open(space, storage);
        return _core.Channels.Single().Devices.Single();
    }

    private static bool WaitFor(Func<bool> condition) => SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(30));

    /// <summary> The core's own manager, looked at only to know when a sandbox runs. </summary>
    private Grid.SandboxConnections Manager() =>
        (Grid.SandboxConnections)typeof(SwiftCore).GetField("_sandboxConnections", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(_core)!;

    /// <summary> The stand-in processes this test run started. </summary>
    private static int[] StandIns() => Process.GetProcessesByName("dotnet").Select(p => p.Id).Where(pid =>
    {
        try
        {
            var stat = File.ReadAllText($"/proc/{pid}/stat");
            // In /proc/pid/stat the name sits in parentheses and may contain spaces, so parsing
            // starts two characters past the last ')'. There the fields are the state and then the
            // parent ID. For example, "1234 (dotnet) S 999 ..." gives the fields S and 999, and
            // index 1 is 999.
            var parent = int.Parse(stat[(stat.LastIndexOf(')') + 2)..].Split(' ')[1]);
            // A process counts only if this test process is its parent and its command line names
            // SandboxStandIn.dll.
            return parent == Environment.ProcessId && File.ReadAllText($"/proc/{pid}/cmdline").Contains("SandboxStandIn.dll");
        }
        catch (IOException)
        {
            // A process that exits between being listed and being read makes the file read throw,
            // and it is skipped.
            return false;
        }
    }).ToArray();

    private void WriteAndWait(Device device, TypedParameter<int> parameter, int value)
    {
        parameter.Value = value;
        var write = _core.WriteParameters(device, new[] { parameter.Address }, _ => { });
        // The write counts as done once the parameter holds neither a user-entered value nor a bad
        // value. The failure message shows the command's state and status and the parameter's
        // error.
        Assert.True(WaitFor(() => !parameter.IsUserValue && !parameter.IsBadValue), $"{write.State} {write.Status} {parameter.ErrorMessage}");
    }

    [Fact]
    public async Task WrittenParameterReadsBackFromTheMeter()
    {
        var device = await OpenWithMeter();
        var parameter = device.Common.DeviceAddress;
        WriteAndWait(device, parameter, 35);

        // Forget the value here: what comes back is what the meter keeps.
        parameter.SetValue(0, DateTimeOffset.UtcNow, Quality.Uncertain);
        var read = _core.ReadParameters(device, new[] { parameter.Address }, _ => { });

        // The read must end Ready and also replace the Uncertain value; 35 then shows that the
        // meter kept the written value.
        Assert.True(WaitFor(() => read.State == CommandResult.Ready && !parameter.IsUncertainValue), $"{read.State} {read.Status}");
        Assert.Equal(35, parameter.Value);
        Assert.False(parameter.IsBadValue);
    }

    [Fact]
    public async Task ChannelWithTwoMetersAddedWhileRunning_EachMetersValueReadsBack()
    {
        var space = SwiftSpace.Create(out var storage);
        _core = await CoreTests.Open(space, storage);
        using var started = new ManualResetEventSlim();
        // The handler is attached before the channel is added, so the sandbox start caused by
        // adding it is not missed.
        Manager().OnSandboxStart += (_, _) => started.Set();

        var channel = _core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>());
        var meters = new[] { _core.AddDevice(channel, "42935923017777", 31), _core.AddDevice(channel, "43864723018888", 32) };
        Assert.True(started.Wait(TimeSpan.FromSeconds(30)));

        // Different values, 41 and 42, show that each write and read reaches its own meter on the
        // shared channel.
        WriteAndWait(meters[0], meters[0].Common.DeviceAddress, 41);
        WriteAndWait(meters[1], meters[1].Common.DeviceAddress, 42);
        // Forget the values here: what comes back is what each meter keeps.
        foreach (var parameter in meters.Select(m => m.Common.DeviceAddress))
        {
            parameter.SetValue(0, DateTimeOffset.UtcNow, Quality.Uncertain);
            var read = _core.ReadParameters(parameter.Device, new[] { parameter.Address }, _ => { });
            Assert.True(WaitFor(() => read.State == CommandResult.Ready && !parameter.IsUncertainValue), $"{read.State} {read.Status}");
        }
        Assert.Equal(new[] { 41, 42 }, meters.Select(m => m.Common.DeviceAddress.Value));
    }

    [Fact]
    public async Task SynchronizeTimeEndsReady()
    {
        var device = await OpenWithMeter();

        var sync = _core.SynchronizeTime(device, _ => { });

        Assert.True(WaitFor(() => sync.State == CommandResult.Ready), $"{sync.State} {sync.Status}");
    }

    [Fact]
    public async Task RelayReconnectedReadsBackConnected()
    {
        var relay = ((MeterDevice)await OpenWithMeter()).PowerManagement.Relays.MasterRelay;

        var reconnect = _core.ReconnectRelay(relay, false, _ => { });

        Assert.True(WaitFor(() => reconnect.State == CommandResult.Ready), $"{reconnect.State} {reconnect.Status}");
        Assert.Equal((true, RelayObjectState.Connected), (relay.IsConnected.Value, relay.ObjectState.Value));
    }

    [Fact]
    public async Task ReadOfAnAddressTheMeterDoesNotHoldEndsInError()
    {
        var device = await OpenWithMeter();
        // This meter does not hold the serial number address. The read leaves the parameter bad,
        // with ObjectNotExistsError, and the address appears in the message.
        var parameter = device.Common.SerialNumber;

        _core.ReadParameters(device, new[] { parameter.Address }, _ => { });

        Assert.True(WaitFor(() => parameter.IsBadValue));
        Assert.Equal(CommandSerializer.ObjectNotExistsError, parameter.ErrorCode);
        Assert.Contains(parameter.Address.ToString(), parameter.ErrorMessage);
    }

    [Fact]
    public async Task KilledSandboxIsJournalledAndStartedAgain()
    {
        var device = await OpenWithMeter();
        // Exactly one sandbox process from this test run must exist before the kill.
        var killed = Assert.Single(StandIns());
        using var restarted = new ManualResetEventSlim();
        Manager().OnSandboxStart += (_, _) => restarted.Set();

        Process.GetProcessById(killed).Kill();

        // The journal must log an entry containing OPCServerErr after the process dies. On failure
        // the whole journal is shown.
        Assert.True(WaitFor(() => Journal.Logs.Any(l => l.Contains("OPCServerErr"))), string.Join("\n", Journal.Logs));
        Assert.True(restarted.Wait(TimeSpan.FromSeconds(30)));
        // The killed ID must be absent from the list, so the restarted sandbox is a new process.
        Assert.DoesNotContain(killed, StandIns());
        // The new sandbox has the meter again and runs its commands.
        WriteAndWait(device, device.Common.DeviceAddress, 22);
    }

    [Fact]
    public async Task SerialAndMb02ChannelsAreSavedAndReopened()
    {
        var space = SwiftSpace.Create(out var storage, out var path);
        _core = await CoreTests.Open(space, storage);
        // Port, baud rate and initialization string must survive saving and reopening the file.
        // IsRS485, never set, reads back false.
        var serial = (SerialChannel)_core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectCOM),
            new[] { new SimplePropertyValue(PropertyType.PortNumber, 3), new SimplePropertyValue(PropertyType.BaudRate, 19200) });
        serial.InitializationString.Value = "AT&F";
        _core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectMb02), new[] { new SimplePropertyValue(PropertyType.PortNumber, 4) });
        _core.Save();

        var channels = (await CoreTests.Reload(SwiftSpace.Open(path))).Channels.ToArray();

        var reopened = Assert.Single(channels.OfType<SerialChannel>());
        Assert.Equal((3, 19200, "AT&F", false), (reopened.SerialPortNumber.Value, reopened.BaudRate.Value, reopened.InitializationString.Value, reopened.IsRS485.Value));
        Assert.Equal(4, Assert.Single(channels.OfType<Mb02Channel>()).SerialPortNumber.Value);
    }
}
