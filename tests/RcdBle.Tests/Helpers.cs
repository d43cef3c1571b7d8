using System.Data;
using System.Diagnostics;
using System.Reflection;
using Mb03StandIn;
using Valnevia;
using Valnevia.Swift.HopeToDevice;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Hope;

namespace RcdBle.Tests;

/// <summary>
/// A pseudo serial port pair made by socat, with the MB03 stand-in (one DP-01 display) on one end
/// and the app's Mb03Wrapper on the other.
/// </summary>
public sealed class ModemRig : IDisposable
{
    public const string MeterSerial = "42935924000001"; // HopeCode 429359: a C-04 meter
    private readonly Process _socat;
    private readonly string _dir = Directory.CreateTempSubdirectory("mb03").FullName;

    static ModemRig()
    {
        DispatcherHelper.TryInitialize(DispatcherHelperMock.Instance);
        // As on WPF's dispatcher, awaits and Progress reports on the UI thread come back to it in order.
        DispatcherHelperMock.Instance.RunAsync(() => SynchronizationContext.SetSynchronizationContext(new UiContext())).Wait();
        var xml = Path.Combine(AppContext.BaseDirectory, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml");
        typeof(HopeToDeviceSingletone).GetProperty(nameof(HopeToDeviceSingletone.HopeToDevice))!
            .SetValue(null, new HopeToDeviceFactory(xml));
    }

    /// <summary>Sets up the dispatcher and HopeToDevice for tests without a modem.</summary>
    public static void Init() { }

    public ModemRig()
    {
        ModemPort = Path.Combine(_dir, "modem");
        AppPort = Path.Combine(_dir, "app");
        _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={ModemPort} pty,raw,echo=0,link={AppPort}")
            { RedirectStandardError = true })!;
        Wait(() => File.Exists(ModemPort) && File.Exists(AppPort), "socat ports");
        Display = new Dp01Display([0x66, 0x55, 0x44, 0x33, 0x22, 0x11], "NPO-DP01") { ConfigName = "C04-" + MeterSerial, Pin = 1234 };
        Modem = new Mb03Modem(ModemPort);
        Modem.Add(Display);
        Modem.Start();
        Wrapper = new Mb03Wrapper(ModemType.Mb03);
        Enumerator = new Mb03Enumerator(new BleEnumeratorMb03(Wrapper, ModemType.Mb03));
    }

    public string ModemPort { get; }
    public string AppPort { get; }
    public Mb03Modem Modem { get; }
    public Dp01Display Display { get; }
    public Mb03Wrapper Wrapper { get; }
    public Mb03Enumerator Enumerator { get; }

    /// <summary>Opens the app's side and waits until the display is reported.</summary>
    public DeviceIdenity Discover()
    {
        DeviceIdenity found = null;
        Enumerator.Changed += (_, e) => found ??= e.Arg;
        Enumerator.Inner.Run(AppPort);
        Wait(() => found != null, "display report");
        return found;
    }

    public static void Wait(Func<bool> condition, string what, int seconds = 10)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            if (DateTime.UtcNow > until) throw new TimeoutException(what);
            Thread.Sleep(20);
        }
    }

    public void Dispose()
    {
        Wrapper.Close();
        Modem.Dispose();
        if (!_socat.HasExited) _socat.Kill();
        _socat.WaitForExit(5000);
        Directory.Delete(_dir, true);
    }
}

/// <summary>The synchronization context of the mock UI thread.</summary>
public sealed class UiContext : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object state) => DispatcherHelperMock.Instance.RunAsync(() => d(state));
    public override void Send(SendOrPostCallback d, object state) => DispatcherHelperMock.Instance.RunAsyncIfNeed(() => d(state)).Wait();
    public override SynchronizationContext CreateCopy() => this;
}

/// <summary>The MB03 enumerator as the IBleEnumerator Core and RegisterListCore take.</summary>
public sealed class Mb03Enumerator : IBleEnumerator
{
    internal Mb03Enumerator(BleEnumeratorMb03 inner)
    {
        Inner = inner;
        if (inner == null) return; // a plain event source for tests that raise devices themselves
        inner.Changed += (s, e) => Changed?.Invoke(this, e);
        inner.IsAvailableChanged += (s, e) => IsAvailableChanged?.Invoke(this, e);
    }

    internal BleEnumeratorMb03 Inner { get; }
    public event EventHandler<DeviceChangedArgs> Changed;
    public event EventHandler<bool> IsAvailableChanged;
    public bool IsAdapterAvailable => Inner?.IsAvailable ?? false;
    public void ChangeModemType(ModemType modemType, string comPortName) => Inner.ChangeModemType(modemType, comPortName);
    public void Raise(DeviceChangedArgs e) => Changed?.Invoke(this, e);
}

/// <summary>
/// Plain stand-in for the Hope SQL Server's two stored procedures: a PIN per meter serial, and the
/// bindings registered. Return codes go to @retval as the procedures set them.
/// </summary>
public sealed class HopeDb : IStoredProcExecuter
{
    public Dictionary<string, (int SbId, uint Pin)> Pins { get; } = new();
    public List<(string Meter, string Dp, int SbId)> Bindings { get; } = new();
    public int? ForcedReturnCode { get; set; }

    public async Task<IReadOnlyList<KeyValuePair<string, object>>> ExecAsync(string spName, CancellationToken token, params StoredParameter[] parameters)
    {
        await Task.Yield(); // a database answers later, never inline
        var retval = parameters.Single(p => !p.IsInput);
        var meter = (string)parameters[0].Value;
        IReadOnlyList<KeyValuePair<string, object>> rows = [];
        if (spName == "SpSelectPinFromSubbloks")
        {
            retval.Value = ForcedReturnCode ?? (Pins.ContainsKey(meter) ? 0 : -1);
            if (Pins.TryGetValue(meter, out var pin) && (int)retval.Value == 0)
                rows = [new("Sb_id", pin.SbId), new("Pin", pin.Pin.ToString("D6"))];
        }
        else if (spName == "SPUpdateSubbloksForPinKodDispl")
        {
            var sbId = (int)parameters[2].Value;
            retval.Value = ForcedReturnCode ?? (!Pins.TryGetValue(meter, out var pin) ? -1 : pin.SbId != sbId ? -3 : 0);
            if ((int)retval.Value == 0) Bindings.Add((meter, (string)parameters[1].Value, sbId));
        }
        else throw new DataException(spName);
        return rows;
    }
}
