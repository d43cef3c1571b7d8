/*
 * Exposes the application's persisted user settings as typed properties over Settings.Default,
 * shared through the static Instance. Each setter writes the value and calls Save at once, so
 * every change is persisted immediately; some setters also raise a change event or write a trace
 * log. The modem type, COM port name and scanner flag skip the write when the value is unchanged.
 * The others save on every assignment and raise their event if they have one.
 */
using System;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using NLog;
using Valnevia.Swift.RCD.BLE.Properties;

namespace Valnevia.Swift.RCD.BLE.Model;

public class MySettings
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    
    public ModemType SelectedModemType
    {
        // Stored as an int in settings, so any stored number casts to ModemType even if no enum
        // member has that value.
        get => (ModemType)Settings.Default.ModemType;
        set
        {
            // The equality guard keeps a repeated assignment from saving again and from raising
            // ModemChanged for a value that did not change.
            if ( Settings.Default.ModemType == (int)value ) return;
            Settings.Default.ModemType = (int)value;
            Settings.Default.Save();
            ModemChanged?.Invoke(this, value);
        }
    }
    public event EventHandler<ModemType>? ModemChanged;


    public string Mb03ComPortName
    {
        get => Settings.Default.Mb03ComPortName;
        set
        {
            if ( Settings.Default.Mb03ComPortName == value ) return;
            Settings.Default.Mb03ComPortName = value;
            Settings.Default.Save();
            Mb03ComPortNameChanged?.Invoke(this, value);
        }
    }
    public event EventHandler<string>? Mb03ComPortNameChanged;

    public bool Mb03SwitchOffScanerWhenConnection
    {
        get => Settings.Default.Mb03SwitchOffScanerWhenConnection;
        set
        {
            if ( Settings.Default.Mb03SwitchOffScanerWhenConnection == value ) return;
            Settings.Default.Mb03SwitchOffScanerWhenConnection = value;
            Settings.Default.Save();
        }
    }

    public bool ShowDeviceNamesInTree
    {
        get => Settings.Default.ShowDeviceNameInTree;
        set
        {
            // No equality check here, so assigning the current value still saves and raises the
            // event; the event is raised with a null sender, unlike the other events in this
            // class.
            Settings.Default.ShowDeviceNameInTree = value;
            Settings.Default.Save();
            ShowDeviceNamesInTreeChanged?.Invoke(null, value);
        }
    }
    public event EventHandler<bool>? ShowDeviceNamesInTreeChanged;


    public bool ShowAllDevicesInTree
    {
        get => Settings.Default.ShowAllDevicesInTree;
        set
        {
            Settings.Default.ShowAllDevicesInTree = value;
            Settings.Default.Save();
            ShowAllDevicesInTreeChanged?.Invoke(this, value);
        }
    }
    public event EventHandler<bool>? ShowAllDevicesInTreeChanged;

    /// <summary>
    /// The two response timeouts and KeepDeviceTimeout are saved without any change event, so code
    /// sees new values only when it reads the property again.
    /// </summary>
    public TimeSpan WaitDeviceResponseTimeoutForWinRT
    {
        get => Settings.Default.WaitDeviceResponseTimeoutForWinRT;
        set
        {
            Settings.Default.WaitDeviceResponseTimeoutForWinRT = value;
            Settings.Default.Save();
        }
    }
    
    public TimeSpan WaitDeviceResponseTimeoutForMb03
    {
        get => Settings.Default.WaitDeviceResponseTimeoutForMb03;
        set
        {
            Settings.Default.WaitDeviceResponseTimeoutForMb03 = value;
            Settings.Default.Save();
        }
    }

    public TimeSpan KeepDeviceTimeout
    {
        get => Settings.Default.KeepDeviceTimeout;
        set
        {
            Settings.Default.KeepDeviceTimeout = value;
            Settings.Default.Save();
        }
    }

    public bool UseOSCacheOfBleDevices
    {
        get => Settings.Default.UseOSCacheOfBleDevices;
        set
        {
            Settings.Default.UseOSCacheOfBleDevices = value;
            Settings.Default.Save();
            // Logs the value read back from settings after saving, not the incoming argument.
            _logger.Trace($"Пользователь изменил опцию ~Использовать BLE кэш ОС~ на {Settings.Default.UseOSCacheOfBleDevices}");
        }
    }

    public string HopeSqlConnectionString
    {
        get => Settings.Default.HopeSqlConnectionString;
        set
        {
            Settings.Default.HopeSqlConnectionString = value;
            Settings.Default.Save();
            // Only the fact of the change is logged; the connection string itself is not written
            // to the log.
            _logger.Trace("Подключение к СУБД Надежды изменилось");
        }
    }

    public string PathToDbFile
    {
        get => Settings.Default.PathToDbFile;
        set
        {
            Settings.Default.PathToDbFile = value;
            Settings.Default.Save();
        }
    }
    
    /// <summary>
    /// Shared instance created when the type is initialized; all properties go through the same
    /// Settings.Default, so any other instance would still see the same state.
    /// </summary>
    public static MySettings Instance { get; } = new();
}
