/*
 * Turns a Bluetooth scanner on or off around connections, but only while the current modem type is
 * Mb03; for other types both calls do nothing. Stopping also needs the
 * Mb03SwitchOffScanerWhenConnection setting to be true.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

namespace Valnevia.Swift.RCD.BLE.Model;

internal class Mb03ScannerManager
{
    public Mb03ScannerManager(ModemType modemType, IMb03Scanner scanner)
    {
        this._modemType = modemType;
        this._scanner = scanner;
    }

    public void ChangeModemType(ModemType modemType)
    {
        // This only affects later Start and Stop calls; a running scanner is left as it is.
        _modemType = modemType;
    }

    private readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    public void StartIfNeed()
    {
        if (this._modemType == ModemType.Mb03)
        {
            _logger.Trace("Включаю сканер");
            _scanner.StartScanner();
        }
    }

    public void StopIfNeed()
    {
        if (this._modemType == ModemType.Mb03)
        {
            if (MySettings.Instance.Mb03SwitchOffScanerWhenConnection == true)
            {
                _logger.Trace("Отключаю сканер");
                _scanner.StopScanner();
            }
        }
    }

    private ModemType _modemType = ModemType.Mb03;

    private readonly IMb03Scanner _scanner;
}
