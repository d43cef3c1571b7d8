/*
 * Adapts an MB03 ZigBee driver to the IConnection contract. Each constructor hands the route
 * settings to the driver. Every exchange first reapplies the stored network settings, returns the
 * driver's result early if that fails, and otherwise sends the request to the fixed application
 * address. Separate send and receive are not supported, and disposal releases nothing.
 */
using Microsoft.Extensions.Logging;

namespace Valnevia.Hawk.Connections.MB03;

public sealed class MB03ZigBeeConnection : ConnectionBase, IConnection, IDisposable, IAsyncDisposable
{
    private readonly IMB03ZigBeeDriver _driver;
    private readonly Models.ZigBee.NetworkSettings _networkSettings;
    private readonly ushort _appAddress;
    /// <summary>
    /// Raised once per SendAndReceiveAsync call before network setup, so failed setups still
    /// advance it. Its new value goes to the driver with each exchange.
    /// </summary>
    private long counter;

    public MB03ZigBeeConnection(string name,
        IMB03ZigBeeDriver driver,
        Models.ZigBee.NetworkSettings networkSettings,
        ushort appAddress,
        RouteSettings settings,
        ILogger<MB03ZigBeeConnection> logger)
        : base(name, settings, logger)
    {
        _driver = driver;
        _driver.SetZigBeeRouteSettings(settings);
        _appAddress = appAddress;
        _networkSettings = networkSettings;
    }

    /// <summary>
    /// Same as the first constructor, but it also passes a notifications object to the base
    /// constructor.
    /// </summary>
    public MB03ZigBeeConnection(string name,
        MB03Driver driver,
        Models.ZigBee.NetworkSettings networkSettings,
        ushort appAddress,
        RouteSettings settings,
        IConnectionNotifications notifications,
        ILogger<MB03ZigBeeConnection> logger)
        : base(name, notifications, settings, logger)
    {
        _driver = driver;
        _driver.SetZigBeeRouteSettings(settings);
        _appAddress = appAddress;
        _networkSettings = networkSettings;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }

    public ValueTask DisposeAsync()
    {
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// As over BLE, only combined send-and-receive reaches the driver; a separate send or receive
    /// always throws.
    /// </summary>
    public Task<SendResult> SendAsync(string requestName, ReadOnlyMemory<byte> request, CancellationToken cancellation)
    {
        throw new NotSupportedException();
    }

    public Task<ReceiveResult> ReceiveAsync(string requestName, Memory<byte> replyBuffer, IsFullReplyDelegate isFullReply,
        CancellationToken cancellation)
    {
        throw new NotSupportedException();
    }

    public async Task<SendAndReceiveResult> SendAndReceiveAsync(
        string requestName,
        ReadOnlyMemory<byte> request,
        Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply,
        CancellationToken cancellation)
    {
        counter++;
        // Network parameters are set before every exchange rather than once at construction.
        ConnectionResult r = await _driver.SetZigBeeNetworkParamsAsync(_networkSettings, cancellation).ConfigureAwait(false);
        if (r != ConnectionResult.Success)
        {
            // The reply is empty and both timestamps are taken now, since the request was never
            // handed to the driver.
            return new SendAndReceiveResult(r, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, DateTimeOffset.Now);
        }
        // Forwards this connection's Name, the current counter value and the base Notifications
        // along with the request and reply buffer.
        return await _driver.SendAndReceiveZigBeeAsync(Name, requestName, _appAddress, request,
            replyBuffer, cancellation, counter, Notifications).ConfigureAwait(false);
    }

    string IConnection.Name => Name;
    RouteSettings IConnection.RouteSettings => RouteSettings;
}
