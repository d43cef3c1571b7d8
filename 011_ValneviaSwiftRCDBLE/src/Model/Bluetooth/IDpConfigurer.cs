/*
 * Contract for reading and writing a Dp01Config on a device, reporting progress and honouring
 * cancellation, with a switchable modem type.
 */
using System;
using System.Threading.Tasks;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth;

public interface IDpConfigurer
{
    Task<Dp01Config> Read(DeviceIdenity myDevice, IProgress<MyProgress> progress, CancellationToken cancellationToken);
    Task Write(DeviceIdenity myDevice, Dp01Config config, IProgress<MyProgress> progress, CancellationToken cancel);

    void ChangeModemType(ModemType modemType);
}
