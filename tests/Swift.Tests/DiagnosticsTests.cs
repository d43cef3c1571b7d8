/*
 * Checks that diagnostics report a relay problem when a meter in prepayment mode has its master
 * relay disconnected, and report it solved once the relay is connected again. The event handlers
 * copy problem types into two lists. Each list is locked both in its handler and in the poll that
 * reads it, so a read never overlaps a write. Each poll gives up after ten seconds.
 */
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Core.Diagnostics;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Xunit;

namespace Swift.Tests;

public class DiagnosticsTests
{
    [Fact]
    public async Task DisconnectedRelayInPrepaymentMode_IsReportedAndClearedWhenReconnected()
    {
        var space = SwiftSpace.Create(out var storage);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var core = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        var meter = (MeterDevice)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            Array.Empty<SimplePropertyValue>()), "42935923010001", 21);
        var detected = new List<ProblemType>();
        var solved = new List<ProblemType>();
        core.Diagnostics.ProblemsDetected += (_, e) => { lock (detected) detected.AddRange(e.Problems.Select(p => p.Type)); };
        core.Diagnostics.ProblemsSolved += (_, e) => { lock (solved) solved.AddRange(e.Problems.Select(p => p.Type)); };
        core.Diagnostics.Start();

        // The mode is set before the relay state, so the relay goes down while the meter is
        // already in prepayment mode.
        meter.PowerManagement.Mode.Value = PowerManagementMode.ForPP;
        meter.PowerManagement.Relays.MasterRelay.ObjectState.Value = RelayObjectState.Disconnected;
        Assert.True(SpinWait.SpinUntil(() => { lock (detected) return detected.Contains(ProblemType.DisconnectedRelayInPPMode); }, TimeSpan.FromSeconds(10)));

        // Reconnecting the same relay must raise ProblemsSolved with the same problem type that
        // was detected.
        meter.PowerManagement.Relays.MasterRelay.ObjectState.Value = RelayObjectState.Connected;
        Assert.True(SpinWait.SpinUntil(() => { lock (solved) return solved.Contains(ProblemType.DisconnectedRelayInPPMode); }, TimeSpan.FromSeconds(10)));
    }
}
