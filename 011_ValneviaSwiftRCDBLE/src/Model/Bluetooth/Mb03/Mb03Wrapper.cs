using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;

/// <summary>
/// Owns the one MB03 modem the enumerator, the configurer and the scanner manager share, and keeps
/// its serial port open only while the MB03 modem type is chosen.
/// </summary>
public class Mb03Wrapper
{
    private readonly object _locker = new();

    public Mb03Wrapper(ModemType modemType)
    {
        ModemType = modemType;
        Mb03Device = new Mb03Device();
    }

    public Mb03Device Mb03Device { get; }

    public ModemType ModemType { get; private set; }

    public string PortName { get; private set; }

    /// <summary>
    /// (Re)opens the modem on the port and starts its scanner. Does nothing for another modem type
    /// or an empty port name; a port that fails to open shows as the modem being offline.
    /// </summary>
    public void Open(string portName)
    {
        lock (_locker)
        {
            Close();
            PortName = portName;
            if (ModemType != ModemType.Mb03 || string.IsNullOrEmpty(portName)) return;
            Mb03Device.Start(portName);
            try
            {
                Mb03Device.StartScanner();
            }
            catch (InvalidOperationException)
            {
                // The port did not open; the modem stays offline.
            }
        }
    }

    public void ChangeModemType(ModemType modemType, string portName)
    {
        ModemType = modemType;
        Open(portName);
    }

    public void Close()
    {
        lock (_locker)
        {
            Mb03Device.Stop();
        }
    }
}
