/*
 * Contracts for an Mb03 modem: scanning can be started and stopped on its own, while the full
 * interface also opens a connection to a remote host and raises AdvReceived with parsed scanner
 * reports.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session;
using System;
using System.Threading;
using Task = System.Threading.Tasks.Task;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

public interface IMb03Scanner
{
    void StartScanner();

    void StopScanner();
}
public interface IMb03 : IMb03Scanner
{
    Task<IConnection> OpenConnection(RemoteHostIdentity remoteHostIdentity, CancellationToken cancellation);
    event EventHandler<BleScannerReportData> AdvReceived;

}
