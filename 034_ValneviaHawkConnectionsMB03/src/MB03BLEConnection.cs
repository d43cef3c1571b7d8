/*
 * Exposes a BLE link as an IConnection by handing every exchange to an injected driver. Both
 * constructors push the route settings and connection parameters into the driver. Only combined
 * send-and-receive is supported, and each call forwards a running call count with the connection
 * name and notifications.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

namespace Valnevia.Hawk.Connections.MB03;

public sealed class MB03BLEConnection : ConnectionBase, IConnection, IDisposable, IAsyncDisposable
{
    private readonly IMB03BLEDriver _driver;
    /// <summary>
    /// Number of send-and-receive calls made so far; the first call passes 1 to the driver, the
    /// second passes 2.
    /// </summary>
    private long _counter;

    public MB03BLEConnection(
        string name,
        IMB03BLEDriver driver,
        BleConnectParams connectionParams,
        RouteSettings settings,
        ILogger<MB03BLEConnection> logger) : base(name, settings, logger)
    {
        _driver = driver;

        _driver.SetBleRouteSettings(settings);
        _driver.SetBleConnectionParams(connectionParams);
    }

    /// <summary>
    /// Same setup as the other constructor, but also passes notifications to the base class.
    /// </summary>
    public MB03BLEConnection(
        string name,
        IMB03BLEDriver driver,
        BleConnectParams connectionParams,
        RouteSettings settings,
        IConnectionNotifications notifications,
        ILogger<MB03BLEConnection> logger) : base(name, notifications, settings, logger)
    {
        _driver = driver;

        _driver.SetBleRouteSettings(settings);
        _driver.SetBleConnectionParams(connectionParams);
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
    /// Standalone sends and receives are rejected, so callers must use SendAndReceiveAsync.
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

    public async Task<SendAndReceiveResult> SendAndReceiveAsync(string requestName, ReadOnlyMemory<byte> request, Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply, CancellationToken cancellation)
    {
        // Incremented before the driver call, so the value passed is this call's own ordinal.
        _counter++;
        return await _driver.SendAndReceiveBleAsync(Name, requestName, request, replyBuffer,  cancellation, _counter, Notifications)
            .ConfigureAwait(false);
    }

    string IConnection.Name => Name;

    RouteSettings IConnection.RouteSettings => RouteSettings;
}
