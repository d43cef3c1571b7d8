/*
 * Wraps a serial stream as a dialed modem link. A modem driver places and hangs up the call to the
 * stored phone number, while a serial port connection on the same stream carries all sends and
 * receives. Connect and disconnect only go through the driver, and the data methods pass straight
 * to the serial connection without checking whether a call is up. Disposal reaches only the serial
 * connection.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.Modem.Models;
using Valnevia.Hawk.Connections.SerialPort;

namespace Valnevia.Hawk.Connections.Modem;

public sealed class ModemConnection : ConnectionBase, IConnection, IDisposable, IAsyncDisposable
{
    #region Поля

    private readonly SerialPortConnection _connection;
    private readonly ModemDriver _driver;
    private readonly string _phoneNumber;

    #endregion

    #region Конструкторы

    public ModemConnection(string name, SerialStream serialStream, RouteSettings settings,
        ModemSettings modemSettings, string phoneNumber, ILoggerFactory loggerFactory)
        : base(name, settings, loggerFactory.CreateLogger<ModemConnection>())
    {
        _phoneNumber = phoneNumber;
        // The driver and the serial connection get the same stream, so modem commands and data
        // traffic go over one port.
        _driver = new ModemDriver(name, serialStream, modemSettings,
            loggerFactory.CreateLogger<ModemDriver>());
        _connection = new SerialPortConnection(name, serialStream,
            settings, loggerFactory.CreateLogger<SerialPortConnection>(), false);
    }

    #endregion

    #region Публичные методы

    public async Task<ConnectionResult> ConnectAsync(CancellationToken cancellation)
    {
        // If a call is already up, this returns success at once, so a second connect does not dial
        // again.
        if (_driver.IsConnected)
            return ConnectionResult.Success;

        return await _driver.OpenCallAsync(_phoneNumber, cancellation)
            .ConfigureAwait(false);
    }

    public async Task<ConnectionResult> DisconnectAsync(CancellationToken cancellation)
    {
        // With no call up, this reports success without sending a hang-up, so disconnecting twice
        // is a no-op.
        if (!_driver.IsConnected)
            return ConnectionResult.Success;

        return await _driver.CloseCallAsync(cancellation).ConfigureAwait(false);
    }

    public void Dispose()
    {
        _connection.Dispose();
    }
    public ValueTask DisposeAsync()
    {
        return _connection.DisposeAsync();
    }

    public async Task<ReceiveResult> ReceiveAsync(string requestName, Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply, CancellationToken cancellation)
    {
        return await _connection.ReceiveAsync(requestName, replyBuffer, isFullReply, cancellation)
            .ConfigureAwait(false);
    }

    public async Task<SendAndReceiveResult> SendAndReceiveAsync(string requestName,
        ReadOnlyMemory<byte> request, Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply, CancellationToken cancellation)
    {
        return await _connection.SendAndReceiveAsync(requestName, request, replyBuffer,
            isFullReply, cancellation);
    }

    public async Task<SendResult> SendAsync(string requestName, ReadOnlyMemory<byte> request,
        CancellationToken cancellation)
    {
        return await _connection.SendAsync(requestName, request,
            cancellation).ConfigureAwait(false);
    }

    #endregion

    #region Реализация интерфейса

    /// <summary>
    /// These explicit members expose the base class's name and route settings through IConnection.
    /// </summary>
    string IConnection.Name => Name;
    RouteSettings? IConnection.RouteSettings => RouteSettings;

    #endregion
}
