/*
 * Contract for one link identified by a descriptor byte, with a session state, asynchronous send
 * and receive of raw byte frames, and close.
 */
using System;
using System.Threading.Tasks;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session;

public enum SessionState
{
    Connecting,
    Connected, 
    Closed
}

public interface IConnection
{
    BluetoothConnectionOpenedInfoData Info { get; }

    byte ConnectionDescriptor { get; }

    SessionState State { get; }

    Task SendAsync(ReadOnlyMemory<byte> data);

    Task<ReadOnlyMemory<byte>> ReceiveAsync();

    Task CloseAsync();
}
