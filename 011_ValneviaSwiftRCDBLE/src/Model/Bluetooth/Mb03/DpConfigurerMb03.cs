/*
 * Reads or writes a DP-01 configuration over an MB03 BLE session. Read and Write build the command
 * through Dp01Commands, pass it to Exchange, and then parse or check the unwrapped reply. Exchange
 * keeps a fixed order: connect, receive the session-opened message, send, receive the reply. It
 * turns a TimeoutException into DeviceResponseException. Its finally block closes a
 * still-connected session under its own timeout and swallows any failure of that close.
 */
using NLog;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Proto;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;

/// <summary>
/// The WinRT configurer's exchange over the MB03 modem: open a connection to the display, wait for
/// its session-opened message, send one wrapped command, read one wrapped reply, then always close
/// the connection. Every wait ends on cancellation or on the MB03 response timeout.
/// </summary>
class DpConfigurerMb03
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly Mb03Wrapper _mb03;

    public DpConfigurerMb03(Mb03Wrapper mb03Wrapper)
    {
        _mb03 = mb03Wrapper;
    }

    public async Task<Dp01Config> Read(DeviceIdenity myDevice, IProgress<MyProgress> progress, CancellationToken cancellationToken)
    {
        // Errors from ParseReadConfigResponse propagate to the caller. Progress 1 is reported only
        // after a successful parse.
        var result = await Exchange(myDevice, Dp01Commands.ReadConfig, "чтение конфигурации", progress, cancellationToken);
        var config = Dp01Commands.ParseReadConfigResponse(result);
        progress.Report(MyProgress.Of(CommandState.Polling, 1, "Конфигурация считана"));
        _logger.Trace($"{myDevice}. Конфигурация считана: {config}");
        return config;
    }

    /// <summary>
    /// Success is decided by the display's reply, not by the modem accepting the frame.
    /// </summary>
    public async Task Write(DeviceIdenity myDevice, Dp01Config config, IProgress<MyProgress> progress, CancellationToken cancel)
    {
        // Validation runs before any connection is opened, so an invalid config causes no radio
        // traffic.
        if (!config.IsValid())
        {
            throw new ValidationException("Конфигурация не валидная. Её нельзя записывать");
        }

        // Exchange's own failures (timeout, wrong session-opened message, cancellation) surface
        // first. IsWriteSuccess only ever sees a reply that actually arrived.
        var result = await Exchange(myDevice, Dp01Commands.GetCommandWriteConfig(config), $"запись конфигурации {config}", progress, cancel);
        if (!Dp01Commands.IsWriteSuccess(result))
        {
            _logger.Trace($"{myDevice}. Устройство отвергло запись");
            throw new DeviceResponseException("Устройство отвергло запись");
        }

        progress.Report(MyProgress.Of(CommandState.Polling, 1, "Конфигурация успешно записана"));
        _logger.Trace($"{myDevice}. Конфигурация успешно записана");
    }

    /// <summary>Returns the unwrapped reply to the command.</summary>
    private async Task<byte[]> Exchange(DeviceIdenity myDevice, byte[] pdu, string what, IProgress<MyProgress> progress, CancellationToken cancel)
    {
        // The open, both receives and the close each wait up to this value separately. The send
        // itself has no timeout here.
        var timeout = MySettings.Instance.WaitDeviceResponseTimeoutForMb03;
        // A device without RemoteHost is refused before any progress is reported or any connection
        // is attempted.
        var remoteHost = myDevice.RemoteHost ?? throw new DeviceResponseException("Устройство обнаружено не через МБ-03");

        progress.Report(MyProgress.Of(CommandState.ProcessingOpenConnection, 0.2, "Подключение"));
        _logger.Trace($"МБ-03. Подключение к {myDevice}");
        // Declared outside the try so that finally can reach it. It stays null if OpenConnection
        // fails, times out or is cancelled, and then nothing is closed.
        IConnection connection = null;
        try
        {
            connection = await _mb03.Mb03Device.OpenConnection(remoteHost, cancel).WithCancellationAndTimeout(cancel, timeout);
            // Throws OperationCanceledException if cancellation was requested by the time the open
            // completed. The finally block still closes the new connection.
            cancel.ThrowIfCancellationRequested();

            progress.Report(MyProgress.Of(CommandState.Polling, 0.5, "Жду ответа от ДП-01"));
            // The first message is not an answer to a command: it must be the session-opened one.
            var result = await Receive(connection, myDevice, progress, cancel, timeout);
            if (!Dp01Commands.IsConnectionOpenedResponse(result))
            {
                _logger.Trace($"{myDevice}. Получен неправильный ответ при открытии соединения");
                throw new DeviceResponseException("Получен неправильный ответ при открытии соединения");
            }

            progress.Report(MyProgress.Of(CommandState.Polling, 0.6, $"Отправляю команду на {what}"));
            // Only the outgoing command is wrapped here. Both incoming messages are unwrapped in
            // Receive.
            var command = BravivioProtocol.Wrap(pdu);
            progress.Report(MyProgress.Of(CommandState.Polling, 0.65, "T: " + BitConverter.ToString(command)));
            _logger.Trace($"{myDevice}. T: {BitConverter.ToString(command)}");
            // The send has no timeout or cancellation of its own.
            await connection.SendAsync(command);

            progress.Report(MyProgress.Of(CommandState.Polling, 0.7, "Ожидаю ответа"));
            return await Receive(connection, myDevice, progress, cancel, timeout);
        }
        catch (TimeoutException)
        {
            // Only TimeoutException is translated. OperationCanceledException and the
            // DeviceResponseException thrown above pass through unchanged, and finally runs for
            // all of them.
            throw new DeviceResponseException("Устройство не ответило за " + timeout);
        }
        finally
        {
            // Only a session still in the Connected state is closed. A failed close is logged and
            // swallowed, so it does not replace the try block's result or exception.
            if (connection is { State: SessionState.Connected })
            {
                try
                {
                    // WaitAsync throws TimeoutException if the close takes longer than timeout;
                    // the catch below absorbs it.
                    await connection.CloseAsync().WaitAsync(timeout);
                }
                catch (Exception ex)
                {
                    _logger.Trace($"{myDevice}. Соединение не закрыто: {ex.Message}");
                }
            }
        }
    }

    private async Task<byte[]> Receive(IConnection connection, DeviceIdenity myDevice, IProgress<MyProgress> progress, CancellationToken cancel, TimeSpan timeout)
    {
        // The logged and reported R: line shows the wrapped bytes as received, while the caller
        // gets UnWrap's result.
        var result = (await connection.ReceiveAsync().WithCancellationAndTimeout(cancel, timeout)).ToArray();
        progress.Report(MyProgress.Of(CommandState.Polling, 0.75, "R: " + BitConverter.ToString(result)));
        _logger.Trace($"{myDevice}. R: {BitConverter.ToString(result)}");
        return BravivioProtocol.UnWrap(result);
    }
}
