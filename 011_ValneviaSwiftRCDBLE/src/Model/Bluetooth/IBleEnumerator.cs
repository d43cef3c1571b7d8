/*
 * Modem choice, the WinRt stack or an Mb03 modem on a named COM port, plus a contract for
 * device-change and adapter-availability notifications.
 */
namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth;

public enum ModemType
{
    WinRt,
    Mb03
}

public interface IBleEnumerator
{
   
    event EventHandler<DeviceChangedArgs>? Changed;

    event EventHandler<bool> IsAvailableChanged;

    bool IsAdapterAvailable { get; }

    void ChangeModemType(ModemType modemType, string comPortName);
}
