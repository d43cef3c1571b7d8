/*
 * Tracks the BLE devices seen through an MB03 modem in one lock-guarded list. Advertisement
 * callbacks add or refresh entries, while a 4-second timer and the settings event prune them.
 * Every add or removal is announced through Changed after the lock is released. Availability is
 * forwarded from the modem's online flag rather than being kept here.
 */
using System.Text;
using NLog;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;

/// <summary>
/// Keeps the list of displays the MB03 modem's scanner reports, like the WinRT enumerator does for
/// Windows: a device is added at its first report, refreshed by later ones, and dropped once not
/// seen for KeepDeviceTimeout, when the filter changes, or when another modem type is chosen.
/// </summary>
class BleEnumeratorMb03
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly Mb03Wrapper _mb03;
    private readonly object _lock = new();
    /// <summary>
    /// Advertisement callbacks, thread-pool timer ticks and settings events all reach this list, so
    /// it is only read or changed inside lock(_lock).
    /// </summary>
    private readonly List<DeviceIdenity> _devices = new();
    /// <summary>
    /// Kept in a field so the timer stays referenced. The first prune runs 4 s after construction
    /// and then every 4 s.
    /// </summary>
    private readonly Timer _timer;
    private ModemType _modemType;

    public BleEnumeratorMb03(Mb03Wrapper mb03Wrapper, ModemType modemType)
    {
        _mb03 = mb03Wrapper;
        _modemType = modemType;
        _mb03.Mb03Device.AdvReceived += OnAdvReceived;
        _mb03.Mb03Device.IsOnlineChanged += (_, isOnline) => IsAvailableChanged?.Invoke(this, isOnline);
        _timer = new Timer(TickForRemovingOldBeacons, null, TimeSpan.FromSeconds(4), TimeSpan.FromSeconds(4));
        MySettings.Instance.ShowAllDevicesInTreeChanged += OnShowAllDevicesInTreeChanged;
    }

    public event EventHandler<DeviceChangedArgs> Changed;
    public event EventHandler<bool> IsAvailableChanged;

    public bool IsAvailable => _mb03.Mb03Device.IsOnline;

    public void Run(string comPortName)
    {
        _mb03.Open(comPortName);
    }

    public void ChangeModemType(ModemType modemType, string comPortName)
    {
        // The type is set before clearing, so OnAdvReceived ignores reports from now on. Switching
        // to Mb03 clears nothing, and the list refills from new reports.
        _modemType = modemType;
        if (modemType != ModemType.Mb03) Clear(_ => true);
        _mb03.ChangeModemType(modemType, comPortName);
    }

    private void OnAdvReceived(object sender, BleScannerReportData report)
    {
        if (_modemType != ModemType.Mb03) return;
        var name = GetName(report);
        // With ShowAllDevicesInTree off, only names accepted by Utils.IsMyDp01Device pass. A
        // report without a name item gets an empty name.
        if (MySettings.Instance.ShowAllDevicesInTree == false && !Utils.IsMyDp01Device(name)) return;

        var newDevice = new DeviceIdenity(name, new RemoteHostIdentity(report.Address, report.AddressType, report.PrimaryPhy));
        lock (_lock)
        {
            // Duplicates are decided by DeviceIdenity.Equals. A repeated report only calls Update
            // on the existing entry and raises no event.
            var found = _devices.FirstOrDefault(d => d.Equals(newDevice));
            if (found != null)
            {
                found.Update();
                return;
            }
            _devices.Add(newDevice);
        }
        _logger.Trace($"МБ-03. Обнаружено устройство {newDevice}");
        // Raised outside the lock, so handlers run without holding it.
        Changed?.Invoke(this, DeviceChangedArgs.Added(newDevice));
    }

    private static string GetName(BleScannerReportData report)
    {
        // The first item of either name type wins, whichever comes first in the report.
        var item = report.Items.FirstOrDefault(x => x.Type is BleCommonDataType.CompleteLocalName or BleCommonDataType.ShortenedLocalName);
        // Encoding.ASCII turns any byte above 0x7F into '?', which can make IsMyDp01Device reject
        // a name.
        return item == null ? string.Empty : Encoding.ASCII.GetString(item.Value.Span);
    }

    private void TickForRemovingOldBeacons(object state)
    {
        var keepDeviceTimeout = MySettings.Instance.KeepDeviceTimeout;
        Clear(d => d.GetTimeDiff() > keepDeviceTimeout);
    }

    private void OnShowAllDevicesInTreeChanged(object sender, bool isShowAllDevices)
    {
        // Turning the setting on removes nothing; entries appear as new reports arrive.
        if (!isShowAllDevices) Clear(d => !Utils.IsMyDp01Device(d.Name));
    }

    private void Clear(Func<DeviceIdenity, bool> predicate)
    {
        DeviceIdenity[] removed;
        lock (_lock)
        {
            // ToArray takes a snapshot of the matches before removing them, so the list is never
            // changed while it is being enumerated. The same snapshot drives the Removed events.
            removed = _devices.Where(predicate).ToArray();
            foreach (var device in removed) _devices.Remove(device);
        }
        foreach (var device in removed) Changed?.Invoke(this, DeviceChangedArgs.Removed(device));
    }
}
