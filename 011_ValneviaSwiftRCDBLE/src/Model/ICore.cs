/*
 * Core application contract: raises events as devices are added and removed, starts read or write
 * commands for a device and announces each started command, and exposes the modem type and changes
 * in Bluetooth availability.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session;
using System;
using System.ComponentModel.Design;
using Task = System.Threading.Tasks.Task;
using Windows.Devices.Enumeration;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

namespace Valnevia.Swift.RCD.BLE.Model;
public interface ICore
{
    event EventHandler<Device> DeviceAdded;
    event EventHandler<Device> DeviceRemoved;
    void RunReadCommand(Device device);
    void RunWriteCommand(Device device);

    event EventHandler<INigthjarCommand> CommandRunned;

    ModemType ModemType { get; }

    event EventHandler<bool> BleAvailableChanged;
}
