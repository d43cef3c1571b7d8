/*
 * Declares the ZigBee side of the MB03 driver: a route-settings setter, an asynchronous network
 * setup that returns a ConnectionResult, and an asynchronous request/reply exchange.
 */
using Valnevia.Hawk.Connections.MB03.Models.ZigBee;

namespace Valnevia.Hawk.Connections.MB03;

public interface IMB03ZigBeeDriver
{
    void SetZigBeeRouteSettings(RouteSettings settings);
    Task<ConnectionResult> SetZigBeeNetworkParamsAsync(NetworkSettings networkSettings, CancellationToken cancellation);
    /// <summary>
    /// Unlike the Bluetooth LE exchange, this one also takes a ushort appAddress.
    /// </summary>
    Task<SendAndReceiveResult> SendAndReceiveZigBeeAsync(string connectionName, string requestName, ushort appAddress, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, CancellationToken cancellation, long requestId, IConnectionNotifications? notifications = null);
}
