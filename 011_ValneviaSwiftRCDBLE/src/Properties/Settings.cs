/*
 * Declares the user-scoped settings behind MySettings on top of ApplicationSettingsBase. Each
 * property reads and writes the base indexer under its own name, so that name is the key in the
 * user config file, and DefaultSettingValue supplies the value whenever none is stored.
 */
using System.Configuration;

namespace Valnevia.Swift.RCD.BLE.Properties;

/// <summary>
/// The user settings MySettings reads and writes, kept by the .NET settings provider in the
/// user's config file.
/// </summary>
internal sealed class Settings : ApplicationSettingsBase
{
    /// <summary>
    /// Synchronized wraps the single instance so that members used from several threads are
    /// serialized.
    /// </summary>
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    /// <summary>ModemType as int: 0 WinRt, 1 Mb03.</summary>
    [UserScopedSetting, DefaultSettingValue("0")]
    public int ModemType { get => (int)this[nameof(ModemType)]; set => this[nameof(ModemType)] = value; }

    /// <summary>
    /// Empty by default. Wherever this empty name reaches Mb03Wrapper.Open, the MB03 modem stays
    /// closed until a port is chosen.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string Mb03ComPortName { get => (string)this[nameof(Mb03ComPortName)]; set => this[nameof(Mb03ComPortName)] = value; }

    /// <summary>
    /// Boolean defaults are parsed from the text "True" or "False".
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("True")]
    public bool Mb03SwitchOffScanerWhenConnection { get => (bool)this[nameof(Mb03SwitchOffScanerWhenConnection)]; set => this[nameof(Mb03SwitchOffScanerWhenConnection)] = value; }

    [UserScopedSetting, DefaultSettingValue("True")]
    public bool ShowDeviceNameInTree { get => (bool)this[nameof(ShowDeviceNameInTree)]; set => this[nameof(ShowDeviceNameInTree)] = value; }

    [UserScopedSetting, DefaultSettingValue("False")]
    public bool ShowAllDevicesInTree { get => (bool)this[nameof(ShowAllDevicesInTree)]; set => this[nameof(ShowAllDevicesInTree)] = value; }

    /// <summary>
    /// TimeSpan defaults use the hh:mm:ss form, so "00:00:10" is ten seconds.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("00:00:10")]
    public TimeSpan WaitDeviceResponseTimeoutForWinRT { get => (TimeSpan)this[nameof(WaitDeviceResponseTimeoutForWinRT)]; set => this[nameof(WaitDeviceResponseTimeoutForWinRT)] = value; }

    [UserScopedSetting, DefaultSettingValue("00:00:10")]
    public TimeSpan WaitDeviceResponseTimeoutForMb03 { get => (TimeSpan)this[nameof(WaitDeviceResponseTimeoutForMb03)]; set => this[nameof(WaitDeviceResponseTimeoutForMb03)] = value; }

    /// <summary>
    /// Thirty seconds by default.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("00:00:30")]
    public TimeSpan KeepDeviceTimeout { get => (TimeSpan)this[nameof(KeepDeviceTimeout)]; set => this[nameof(KeepDeviceTimeout)] = value; }

    [UserScopedSetting, DefaultSettingValue("True")]
    public bool UseOSCacheOfBleDevices { get => (bool)this[nameof(UseOSCacheOfBleDevices)]; set => this[nameof(UseOSCacheOfBleDevices)] = value; }

    /// <summary>
    /// By default this points at the Hope catalog on a local server and signs in with Windows
    /// integrated security.
    /// </summary>
    [UserScopedSetting, DefaultSettingValue("Data Source=localhost;Initial Catalog=Hope;Integrated Security=True")]
    public string HopeSqlConnectionString { get => (string)this[nameof(HopeSqlConnectionString)]; set => this[nameof(HopeSqlConnectionString)] = value; }

    /// <summary>Empty: LiteDbStorage uses its default file under My Documents.</summary>
    [UserScopedSetting, DefaultSettingValue("")]
    public string PathToDbFile { get => (string)this[nameof(PathToDbFile)]; set => this[nameof(PathToDbFile)] = value; }
}
