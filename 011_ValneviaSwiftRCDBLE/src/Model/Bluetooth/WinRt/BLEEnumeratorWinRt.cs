/*
 * Discovers unpaired Bluetooth LE devices through a Windows DeviceWatcher and keeps a locked list
 * of DeviceIdenity entries, raising Changed with Added or Removed as the list changes. New
 * advertisements add entries or refresh existing ones. A 4-second timer drops entries older than
 * the configured timeout, and turning off "show all devices" removes names without the DP01
 * prefix. A separate 1-second timer polls adapter availability. List work is skipped unless the
 * modem type is WinRt, and a switch to MB03 empties the list; Run must be called to start the
 * watcher, while both timers start in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using System.Threading;
using InTheHand.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth;
using Valnevia.Swift.RCD.BLE.Properties;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.WinRt
{
    class BLEEnumeratorWinRt
    {
        /// <summary>
        /// The start time recorded here, not the call to Run, is the reference for the 500 ms
        /// window in DeviceWatcher_Added. Both timers fire on thread-pool threads, so every access
        /// to the list goes through _lock.
        /// </summary>
        public BLEEnumeratorWinRt(bool isExtendedLogingEnabled, WorkMode mode, bool useOsCache)
        {
            IsExtendedLoggingEnabled = isExtendedLogingEnabled;
            _mode = mode;
            _useOsCache = useOsCache;
            _deviceWatcher = DeviceInformation.CreateWatcher(
                BluetoothLEDevice.GetDeviceSelectorFromPairingState(false),
                _requestedProperties,
                DeviceInformationKind.AssociationEndpoint);
            _deviceWatcher.Added += DeviceWatcher_Added;
            _deviceWatcher.Updated += DeviceWatcher_Updated;
            _deviceWatcher.Removed += DeviceWatcher_Removed;
            _deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
            _deviceWatcher.Stopped += DeviceWatcher_Stopped;
            _runnedTime = DateTime.Now;
            _timer = new Timer(TickForRemovingOldBeacons, null, TimeSpan.FromSeconds(4), TimeSpan.FromSeconds(4));
            _availablityTimer = new Timer(CheckAvialability, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));

            MySettings.Instance.ShowAllDevicesInTreeChanged += Instance_ShowAllDevicesInTreeChanged;
        }

        public void Run()
        {
            _deviceWatcher.Start();
        }

        public void Stop()
        {
            _deviceWatcher.Stop();
        }

        public void ChangeModemType(ModemType modemType)
        {
            _modemType = modemType;
            // Only a switch to MB03 clears the list. Switching back to WinRT starts from an empty
            // list that refills as advertisements arrive.
            if (modemType == ModemType.Mb03)
            {
                ClearEnumaration();
            }
        }

        public event EventHandler<DeviceChangedArgs>? Changed;
        public event EventHandler<bool>? IsAvailableChanged;

        public bool IsExtendedLoggingEnabled { get; set; }
        public bool IsAvailable { get; private set; } = true;
        public event EventHandler<string>? DebugMessage;

        void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
        {
        }

        void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
        }

        void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {
        }

        void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate args)
        {
        }

        void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            // The watcher is not stopped on a modem switch, so its events keep arriving while MB03
            // is selected; they are ignored here.
            if (_modemType != ModemType.WinRt)
                return;
            if (IsExtendedLoggingEnabled && !string.IsNullOrEmpty(args.Name))
            {
                DebugMessage?.Invoke(this, $"Маяк: '{new DeviceIdenity(args.Name, args.Id)}]'");
            }

            // With the filter off, every device passes. With it on, only names starting with the
            // DP01 prefix pass, so unnamed devices are dropped.
            if (MySettings.Instance.ShowAllDevicesInTree == false && !Utils.IsMyDp01Device(args.Name))
                return;

            // In factory automatic mode, or when the OS cache is not used, devices reported within
            // 500 ms of construction are dropped. For example, a device reported 300 ms after the
            // constructor ran is skipped, while one at 600 ms is kept.
            if (_mode == WorkMode.FactoryAutomaticMode || _useOsCache == false)
            {
                var timeDiff = DateTime.Now - _runnedTime;
                if (timeDiff < TimeSpan.FromMilliseconds(500))
                {
                    return;
                }
            }

            lock (_lock)
            {
                DeviceIdenity newDevice = new(args.Name, args.Id);
                // A repeat sighting of an equal identity only refreshes the entry with Update and
                // raises no event.
                var found = _devices.FirstOrDefault(d => d.Equals(newDevice));
                if(found == null)
                {
                    _devices.Add(newDevice);
                    Changed?.Invoke(this, DeviceChangedArgs.Added(newDevice));
                }
                else
                {
                    found.Update();
                }
            }
        }

        void TickForRemovingOldBeacons(object? state)
        {
            if (_modemType != ModemType.WinRt)
                return;
            // The timeout is read on every tick, so a changed setting applies on the next pass.
            var keepDeviceTimeout = global::Valnevia.Swift.RCD.BLE.Properties.Settings.Default.KeepDeviceTimeout;
            try
            {
                lock (_lock)
                {
                    for (int a = 0; a < _devices.Count; a++)
                    {
                        var device = _devices[a];
                        if (_devices[a].GetTimeDiff() > keepDeviceTimeout)
                        {
                            _devices.RemoveAt(a);
                            Changed?.Invoke(this, DeviceChangedArgs.Removed(device));
                            // Stepping the index back after RemoveAt keeps the next entry from
                            // being skipped. With [A, B, C] and B expired at a = 1, a returns to
                            // 0, and the loop's increment lands on C at index 1.
                            a--;
                            if (IsExtendedLoggingEnabled)
                                DebugMessage?.Invoke(this, $"Удалён {device}, т.к. истекло {keepDeviceTimeout} секунд с момента приёма последнего маяка");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, including one thrown by a Changed subscriber inside the lock, is
                // logged and ends this pass; the timer keeps firing.
                _logger.Error(ex);
            }
        }

        void Instance_ShowAllDevicesInTreeChanged(object? sender, bool isShowAllDevices)
        {
            if (_modemType != ModemType.WinRt)
                return;
            // Turning the filter on prunes the list at once. Turning it off adds nothing back;
            // other devices reappear only as new advertisements arrive.
            if (isShowAllDevices)
                return;
            lock(_lock)
            {
                // Iterates over a copy so that removing from _devices does not break the
                // enumeration.
                foreach(var device in _devices.ToArray())
                {
                    if(!Utils.IsMyDp01Device(device.Name))
                    {
                        _devices.Remove(device);
                        Changed?.Invoke(this, DeviceChangedArgs.Removed(device));
                    }
                }
            }
        }

        /// <summary>
        /// This is async void so the timer callback can await. The catch keeps any failure from
        /// escaping and reports the adapter as unavailable instead.
        /// </summary>
        async void CheckAvialability(object? state)
        {
            try
            {
                var availability = await InTheHand.Bluetooth.Bluetooth.GetAvailabilityAsync();
                SetIsAvailable(availability);
            }
            catch
            {
                SetIsAvailable(false);
            }
        }

        /// <summary>
        /// Raises IsAvailableChanged on every poll, about once a second, even when the value has
        /// not changed; the modem-type filter is left to the subscriber.
        /// </summary>
        void SetIsAvailable(bool value)
        {
            this.IsAvailable = value;
            IsAvailableChanged?.Invoke(this, this.IsAvailable);
        }

        void ClearEnumaration()
        {
            lock (_lock)
            {
                foreach (var device in _devices.ToArray())
                {
                    _devices.Remove(device);
                    Changed?.Invoke(this, DeviceChangedArgs.Removed(device));
                }
            }
        }

        /// <summary>
        /// Extra properties requested from the watcher for each device: its address and its
        /// connection state.
        /// </summary>
        private static readonly string[] _requestedProperties = new string[] { "System.Devices.Aep.DeviceAddress", "System.Devices.Aep.IsConnected" };
        private readonly DateTime _runnedTime;
        private readonly WorkMode _mode;
        private readonly bool _useOsCache;
        private readonly Timer _timer;
        private readonly Timer _availablityTimer;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly object _lock = new();
        private readonly List<DeviceIdenity> _devices = new();
        private ModemType _modemType;
        private readonly DeviceWatcher _deviceWatcher;
    }
}
