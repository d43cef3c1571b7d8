/*
 * Declares the Bluetooth LE side of the MB03 driver: setters for route and connection parameters,
 * and an asynchronous request/reply exchange over a named connection.
 */
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03;

public interface IMB03BLEDriver
{
    void SetBleRouteSettings(RouteSettings settings);
    void SetBleConnectionParams(BleConnectParams connectionParams);
    /// <summary>
    /// The reply is written into the caller's replyBuffer, and notifications may be left null.
    /// </summary>
    Task<SendAndReceiveResult> SendAndReceiveBleAsync(string connectionName, string requestName, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, CancellationToken cancellation, long requestId, IConnectionNotifications? notifications = null);
}
