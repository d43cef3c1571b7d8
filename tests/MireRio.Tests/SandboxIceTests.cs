using System.Collections.Concurrent;
using System.Diagnostics;
using MireRio;
using Xunit;

namespace MireRio.Tests;

public class SandboxIceTests
{
    private static readonly string StandInDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "../../../../../stubs/SandboxStandIn/bin", new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net8.0"));

    private sealed class Callback : SandboxCallbackDisp_
    {
        public readonly BlockingCollection<string> Calls = new();
        public override byte[] OnReadPluginData(long smObjectHandle, Ice.Current current = null) => Array.Empty<byte>();
        public override bool OnSavePluginData(long smObjectHandle, byte[] data, Ice.Current current = null) => true;
        public override void OnChangeProperty(long[] smObjectHandles, long[] ids, long[] handles, long[] flags, Variant[] values,
            double[] timestamps, short[] qualities, Ice.Current current = null) => Calls.Add($"change {handles[0]}.{ids[0]}={values[0].IntValue.Value}");
        public override void OnMeasures(long[] smObjectIds, long[] types, long[] intervalsTypes, double[] values, long[] valuesInterpretations,
            double[] timesBegin, double[] timesEnd, byte[] validities, byte[] sources, Ice.Current current = null) { }
        public override void OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps, Ice.Current current = null) { }
        public override void OnCommandResult(long smObjectId, long commandType, long commandID, long commandResultType, long commandResult,
            long[] argumentsTypes, Variant[] argumentsValues, Ice.Current current = null) => Calls.Add($"result {commandID}={(ObjectCommandResult)commandResult}");
        public override void OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message, Ice.Current current = null) { }
        public override void OnOscillograms(OscillogramItem[] oscillograms, Ice.Current current = null) { }
        public override void OnNewDevices(NewDeviceData[] devices, Ice.Current current = null) { }
    }

    /// <summary>
    /// The manager's path through the generated proxies: the stand-in is started by its script, a
    /// proxy is checked, the callback is handed over, objects and tags go out and a command comes
    /// back through the callback; after Kill the sandbox is gone.
    /// </summary>
    [Fact]
    public async Task GeneratedProxiesCarryRequestsRepliesAndCallbacksBetweenProcesses()
    {
        var logs = Directory.CreateTempSubdirectory().FullName;
        // As the manager does, a busy port (status line 1) moves the start on to the next one.
        var port = 21000 + Environment.ProcessId % 5000;
        Process process = null;
        for (var attempt = 0; attempt < 5 && process == null; attempt++, port++)
        {
            var start = new ProcessStartInfo("/bin/bash") { WorkingDirectory = StandInDir, RedirectStandardOutput = true };
            foreach (var arg in new[] { "./start_server.sh", port.ToString(), "z:\\\\plugins\\\\", "z:" + logs.Replace("/", "\\\\") })
                start.ArgumentList.Add(arg);
            var started = Process.Start(start)!;
            if (await started.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)) == "0")
                process = started;
            else
                started.WaitForExit(5000);
        }
        Assert.NotNull(process);
        port--;
        using var _ = process;

        var args = Array.Empty<string>();
        using var communicator = Ice.Util.initialize(ref args, new Ice.InitializationData());
        try
        {
            var sandbox = SandboxPrxHelper.checkedCast(communicator.stringToProxy($"sandbox:tcp -h localhost -p {port}"));
            var adapter = communicator.createObjectAdapterWithEndpoints("sandboxCallback", "default -h localhost");
            var callback = new Callback();
            adapter.add(callback, Ice.Util.stringToIdentity("sandboxCallback"));
            adapter.activate();
            sandbox.InitiateCallback(SandboxCallbackPrxHelper.uncheckedCast(adapter.createProxy(Ice.Util.stringToIdentity("sandboxCallback"))));

            Variant Int(int v) => new Variant { Type = VariantValueType.Int, IntValue = v };
            var handle = sandbox.CreateObject("Канал", 5, 0, 0, 1, 5, 0, 5, new long[] { 65 }, new[] { Int(1) }, new[] { 0.0 }, new long[] { 192 });
            Assert.True(handle > 0);
            Assert.Equal(-1, sandbox.CreateObject("orphan", 6, 0, 0, 1, 6, 999, 6, Array.Empty<long>(), Array.Empty<Variant>(), Array.Empty<double>(), Array.Empty<long>()));
            Assert.True(sandbox.PrepareGroup(handle, new long[] { 65 }));
            Assert.True(sandbox.SetTagData(new long[] { 65 }, new[] { Int(7) }, new[] { 1.0 }, new short[] { 192 }, new[] { handle }));
            Assert.Equal(ObjectCommandResult.ocrQueued, sandbox.PushCommand(700036, 42, handle, 0, new long[] { 65 }, new[] { Int(9) }));

            Assert.True(callback.Calls.TryTake(out var first, TimeSpan.FromSeconds(10)));
            Assert.True(callback.Calls.TryTake(out var second, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "change 5.65=9", "result 42=ocrSuccessed" }, new[] { first, second });
            await sandbox.HealthCheckAsync().WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Contains($"SetTagData {handle} 65=7", File.ReadAllText(Path.Combine(logs, $"sandbox-{port}.log")));

            Assert.ThrowsAny<Ice.LocalException>(() => sandbox.Kill());
            Assert.True(process.WaitForExit(10000));
            Assert.Throws<Ice.ConnectionRefusedException>(() => sandbox.HealthCheck());
        }
        finally
        {
            if (!process.HasExited)
                process.Kill();
        }
    }
}
