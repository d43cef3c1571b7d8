/*
 * Turns the chosen WorkMode into a MainWindowViewModel. Both manual modes use the classic layout
 * and differ only in a factory flag. The automatic factory mode also builds a RegisterListCore
 * backed by a LiteDB file and uses the factory-optimized layout.
 */
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode.Storage;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.ViewModel;
using NLog;
using System;

namespace Valnevia.Swift.RCD.BLE;

public static class Loader
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public static MainWindowViewModel Create(
        IStoredProcExecuter sqlStoreProcedureExecutor,
        IDpConfigurer dpConfigurer,
        IBleEnumerator bleEnumerator,
        IMb03Scanner mb03Scanner,
        WorkMode workMode,
        string pathToDbliteFile)
    {
        _logger.Trace("Создаём гланвую ViewModel, которая создаст всё остальное");
        switch (workMode)
        {
            case WorkMode.ManualMode:
                _logger.Trace("Режим ручной");
                return MainWindowViewModel.CreateClassic(false, sqlStoreProcedureExecutor, bleEnumerator, dpConfigurer, mb03Scanner);

            case WorkMode.FactoryManualMode:
                _logger.Trace("Режим Завод-ручной");
                return MainWindowViewModel.CreateClassic(true, sqlStoreProcedureExecutor, bleEnumerator, dpConfigurer, mb03Scanner);

            case WorkMode.FactoryAutomaticMode:
                _logger.Trace("Режим Завод-автоматический");
                // Turned off before the view model is built, so the factory-optimized view starts
                // with the device tree filtered.
                MySettings.Instance.ShowAllDevicesInTree = false;
                var registerListCore = new RegisterListCore(new LiteDbStorage(pathToDbliteFile), bleEnumerator, dpConfigurer, sqlStoreProcedureExecutor);
                // The factory flag comes from HopeMode here, not from a constant as in the two
                // cases above.
                return MainWindowViewModel.CreateFactoryOptimized(Model.HopeSql.HopeMode.IsFactoryMode, sqlStoreProcedureExecutor, bleEnumerator, dpConfigurer, registerListCore, mb03Scanner);

            // Reached only for a WorkMode value with no case here.
            default: throw new InvalidProgramException();
        }
    }
}
