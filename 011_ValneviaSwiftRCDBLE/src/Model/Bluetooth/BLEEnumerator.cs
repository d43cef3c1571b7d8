/*
 * Presents one device-discovery source over two back ends, a WinRT watcher and an MB03 modem
 * enumerator. Both are built and started in the constructor, so both run for this object's whole
 * life. Their Changed and IsAvailableChanged events are passed on only when they come from the
 * back end that matches the current modem type; events from the other side are dropped.
 * ChangeModemType informs both back ends first and switches the filter last.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.WinRt;
using System;
using System.Timers;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth
{
    class BLEEnumerator : IBleEnumerator
    {
        /// <summary>
        /// The OS-cache flag and the MB03 COM port name are read from the settings singleton only
        /// here. Later changes to them are not picked up, except for the port passed to
        /// ChangeModemType.
        /// </summary>
        public BLEEnumerator(bool isExtendedLogingEnabled, WorkMode mode, ModemType modemType, Mb03Wrapper mb03Wrapper)
        {
            _modemType = modemType;
            _winRt = new BLEEnumeratorWinRt(isExtendedLogingEnabled, mode, MySettings.Instance.UseOSCacheOfBleDevices);
            _winRt.Changed += _winRt_Changed;
            _winRt.IsAvailableChanged += _winRt_IsAvailableChanged;
            _winRt.Run();

            _mb03 = new BleEnumeratorMb03(mb03Wrapper, modemType);
            _mb03.Changed += _mb03_Changed;
            _mb03.IsAvailableChanged += _mb03_IsAvailableChanged;
            _mb03.Run(MySettings.Instance.Mb03ComPortName);
        }

        public event EventHandler<DeviceChangedArgs>? Changed;
        public event EventHandler<bool>? IsAvailableChanged;

        public bool IsAdapterAvailable
        {
            get
            {
                // Reports what the enumerator of the current modem type reports.
                return _modemType switch
                {
                    ModemType.WinRt => _winRt.IsAvailable,
                    ModemType.Mb03 => _mb03.IsAvailable,
                    _ => false
                };
            }
        }

        /// <summary>
        /// The back ends are told before _modemType changes. So when switching away from WinRT, the
        /// Removed events the WinRT side raises while clearing its list still pass the old WinRT
        /// filter and reach subscribers.
        /// </summary>
        public void ChangeModemType(ModemType modemType, string comPortName)
        {
            _winRt.ChangeModemType(modemType);
            _mb03.ChangeModemType(modemType, comPortName);
            _modemType = modemType;
        }

        private void _winRt_IsAvailableChanged(object? sender, bool e)
        {
            if (_modemType == ModemType.WinRt)
            {
                IsAvailableChanged?.Invoke(this, e);
            }
        }

        private void _winRt_Changed(object? sender, DeviceChangedArgs e)
        {
            if (_modemType == ModemType.WinRt)
            {
                Changed?.Invoke(this, e);
            }
        }

        private void _mb03_IsAvailableChanged(object? sender, bool e)
        {
            if (_modemType == ModemType.Mb03)
            {
                IsAvailableChanged?.Invoke(this, e);
            }
        }

        private void _mb03_Changed(object? sender, DeviceChangedArgs e)
        {
            if (_modemType == ModemType.Mb03)
            {
                Changed?.Invoke(this, e);
            }
        }

        private ModemType _modemType;

        private readonly BLEEnumeratorWinRt _winRt;
        private readonly BleEnumeratorMb03 _mb03;
    }
}
