/*
 * Turns the enumerator's add and remove events into Device objects, kept in a dictionary keyed by
 * identity, and raises DeviceAdded or DeviceRemoved only after that dictionary's lock is released.
 * Read and write commands are built from a Device, queued on the one CommandProcessor and then
 * announced through CommandRunned; a successful read copies the config it got back into the
 * device. Changes in MySettings are forwarded as well: a new modem type goes to the scanner
 * manager, the configurer and the enumerator in that order, and a new port name re-targets the
 * enumerator with the current modem type.
 */
using NLog;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Hope;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// Keeps the devices the enumerator reports, runs read and write commands through one
/// CommandProcessor (which pauses the MB03 scanner) and follows the modem settings.
/// </summary>
public class Core : ICore
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly bool _isFactoryMode;
    private readonly IDpConfigurer _dpConfigurer;
    private readonly Mb03ScannerManager _scannerManager;
    private readonly CommandProcessor _commandProcessor;
    /// <summary>
    /// DeviceIdenity equality compares only Id, so a display advertised again under the same id
    /// finds its existing Device, even when its name has changed.
    /// </summary>
    private readonly Dictionary<DeviceIdenity, Device> _devices = new();

    public Core(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator,
        IDpConfigurer dpConfigurer, IMb03Scanner mb03Scanner, ModemType modemType)
    {
        _isFactoryMode = isFactoryMode;
        BleEnumerator = bleEnumerator;
        _dpConfigurer = dpConfigurer;
        ModemType = modemType;
        // The CommandProcessor is given this same scanner manager instance, so both work with one
        // manager that ChangeModemType later updates.
        _scannerManager = new Mb03ScannerManager(modemType, mb03Scanner);
        _commandProcessor = new CommandProcessor(isFactoryMode, storedProcExecuter, dpConfigurer, _scannerManager);

        BleEnumerator.Changed += OnBleChanged;
        BleEnumerator.IsAvailableChanged += (_, isAvailable) => BleAvailableChanged?.Invoke(this, isAvailable);
        MySettings.Instance.ModemChanged += (_, type) => ChangeModemType(type);
        // The current ModemType is passed along unchanged, so a port change only moves the
        // enumerator to the new port.
        MySettings.Instance.Mb03ComPortNameChanged += (_, port) => BleEnumerator.ChangeModemType(ModemType, port);
    }

    public event EventHandler<Device> DeviceAdded;
    public event EventHandler<Device> DeviceRemoved;
    public event EventHandler<INigthjarCommand> CommandRunned;
    public event EventHandler<bool> BleAvailableChanged;

    public ModemType ModemType { get; private set; }

    public IBleEnumerator BleEnumerator { get; }

    public IReadOnlyList<Command> Commands => _commandProcessor.Commands;

    public void RunReadCommand(Device device)
    {
        var command = Command.CreateReadCommand(device);
        // The handler is attached before the command is queued. Only Success copies the read
        // config into the device; any other state leaves its parameters as they were.
        command.Changed += (_, c) =>
        {
            if (c.State == CommandState.Success) device.Update(c.Config);
        };
        Run(command);
    }

    /// <summary>
    /// In factory mode the PIN comes from the Hope database while the command runs; otherwise the
    /// device's own meter serial and PIN are written. Throws ValidationException when they are not
    /// valid.
    /// </summary>
    public void RunWriteCommand(Device device)
    {
        // Only the non-factory branch goes through GetConfigToWrite, which throws before anything
        // is queued when the meter serial or PIN is invalid. The factory branch passes the meter
        // serial value as it stands.
        var command = _isFactoryMode
            ? Command.CreateWriteFactoryModeCommand(device, device.SerialNumber.Value)
            : Command.CreateWriteCommand(device, device.GetConfigToWrite());
        Run(command);
    }

    private void Run(Command command)
    {
        _logger.Trace($"Команда {command.CommandId}: {command.Type} {command.DeviceId}");
        _commandProcessor.AddCommand(command);
        // Raised on the calling thread, after the command has been handed to the processor.
        CommandRunned?.Invoke(this, command);
    }

    private void ChangeModemType(ModemType modemType)
    {
        // ModemType is set first, so a port-change event that arrives later passes the new type.
        ModemType = modemType;
        _scannerManager.ChangeModemType(modemType);
        _dpConfigurer.ChangeModemType(modemType);
        // The port name is read from settings at this moment, not cached.
        BleEnumerator.ChangeModemType(modemType, MySettings.Instance.Mb03ComPortName);
    }

    private void OnBleChanged(object sender, DeviceChangedArgs e)
    {
        Device device;
        // Only the dictionary change happens under the lock. The events fire after it is released,
        // so handlers never run while the lock is held.
        lock (_devices)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // A duplicate Add is dropped without an event, and a Remove for an unknown
                // identity returns just as quietly.
                if (_devices.ContainsKey(e.Arg)) return;
                device = new Device(e.Arg);
                _devices.Add(e.Arg, device);
            }
            else if (!_devices.Remove(e.Arg, out device)) return;
        }

        // Every action other than Add is handled as a removal.
        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            DeviceAdded?.Invoke(this, device);
        else
            DeviceRemoved?.Invoke(this, device);
    }
}
