/*
 * Drives an AT-command modem over a serial stream through three stages: initialising it, dialling
 * a number and hanging up. Every stage writes commands through SendModemCommandAsync and reads
 * replies with WaitModemAnswerAsync. WaitModemAnswerAsync gathers bytes, splits them into lines
 * with ModemAnswerParser and maps the first recognised line to a ModemAnswerCode. OpenCallAsync
 * runs InitModemAsync first and then dials with retries. CloseCallAsync drops DTR or sends +++ to
 * reach command mode before ATH. The shared _isConnected flag is set on CONNECT and cleared by
 * CloseCallAsync, which does nothing while it is false.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.Modem.Enums;
using Valnevia.Hawk.Connections.Modem.Models;
using Valnevia.Hawk.Connections.SerialPort;
using Valnevia.Hawk.Extensions;
using System.Diagnostics;
using System.IO.Ports;
using System.Text;

namespace Valnevia.Hawk.Connections.Modem;

internal sealed class ModemDriver
{
    #region This
    /// <summary>
    /// True after a CONNECT reply, or forced true in OpenCallAsync so that a timed-out dial still
    /// gets closed; CloseCallAsync resets it.
    /// </summary>
    private bool _isConnected;
    /// <summary>
    /// Имя модема (для отладки)
    /// </summary>
    private readonly string _name;
    private readonly ILogger _logger;
    private readonly ISerialStream _serialStream;
    private readonly ModemSettings _modemSettings;
    #endregion

    /// <summary>
    /// Конструктор драйвера модема
    /// </summary>
    /// <param name="name">Имя модема (для отладки)</param>
    /// <param name="serialStream">Интерфейс последовательного порта для связи с модемом</param>
    /// <param name="modemSettings">Настройки модема</param>
    /// <param name="logger">Логгер</param>
    public ModemDriver(string name, ISerialStream serialStream, ModemSettings modemSettings, ILogger logger)
    {
        _serialStream = serialStream;
        _modemSettings = modemSettings;
        _logger = logger;
        _name = name;
    }

    public bool IsConnected => _isConnected;

    #region Этапы работы с модемом

    /// <summary>
    /// Инициализация модема
    /// </summary>
    internal async Task<ConnectionResult> InitModemAsync(CancellationToken cancellation)
    {
        if (!_serialStream.IsOpen)
            return ConnectionResult.NotOpen;

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Инициализация модема...", _name);

        // Only logs; initialisation still goes on, and the AT retries below decide the result.
        if (_serialStream.IsDtrEnable && !_serialStream.IsDsrOn)
            _logger.LogError("{Name}: Отсутствует сигнал DSR при инициализации модема. Проверьте, что модем включен.", _name);

        (ConnectionResult result, ModemAnswerCode answerCode) answer = (ConnectionResult.Timeout, ModemAnswerCode.None);

        // Only timeouts are retried, up to ConnectTryCount times; any other non-timeout result
        // leaves the method at once. The do-while always makes at least one try, even when
        // ConnectTryCount is 0.
        int tryCount = 0;
        do
        {
            ConnectionResult result = await SendModemCommandAsync("AT\r", cancellation).ConfigureAwait(false);
            if (result != ConnectionResult.Ok)
                return result;

            answer = await WaitModemAnswerAsync(TimeSpan.FromSeconds(2), ModemWaitAnswerMode.Init, cancellation).ConfigureAwait(false);
            if (answer.answerCode == ModemAnswerCode.OK)
                break;

            if (answer.result != ConnectionResult.Timeout)
                return answer.result;

            tryCount++;
        } while (tryCount < _modemSettings.ConnectTryCount);

        // Reached only when every try timed out, so answer.result is Timeout here.
        if (answer.answerCode != ModemAnswerCode.OK)
            return answer.result;

        // S7 takes whole seconds of carrier wait; a zero ConnectTimeout falls back to 60, so the
        // default command is ATE0V1S7=60\r. E0 turns echo off, and V1 selects the word replies
        // that _codes matches.
        double timeout = _modemSettings.ConnectTimeout != TimeSpan.Zero ?
            _modemSettings.ConnectTimeout.TotalSeconds
            : 60d;

        string commandES = $"ATE0V1S7={timeout}\r";

        // ATS0=0 turns auto-answer off; the optional user init strings follow, each ended with CR.
        List<string> commands = [
            commandES,
            "ATS0=0\r",
        ];
        if (!string.IsNullOrWhiteSpace(_modemSettings.InitString))
            commands.Add(_modemSettings.InitString + '\r');
        if (!string.IsNullOrWhiteSpace(_modemSettings.InitString2))
            commands.Add(_modemSettings.InitString2 + '\r');

        // Each command must be answered with OK within 20 s; ERROR or any other code is turned
        // into Io.
        foreach (string command in commands)
        {
            ConnectionResult result = await SendModemCommandAsync(command, cancellation).ConfigureAwait(false);
            if (result != ConnectionResult.Ok)
                return result;
            answer = await WaitModemAnswerAsync(TimeSpan.FromSeconds(20), ModemWaitAnswerMode.Init, cancellation).ConfigureAwait(false);
            if (answer.result != ConnectionResult.Ok)
                return answer.result;
            if (answer.answerCode != ModemAnswerCode.OK)
                return ConnectionResult.Io;
        }

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Инициализация модема прошла успешно", _name);

        return ConnectionResult.Ok;
    }

    /// <summary>
    /// Установка соединения
    /// </summary>
    internal async Task<ConnectionResult> OpenCallAsync(string phoneNumber, CancellationToken cancellation)
    {
        if (!_serialStream.IsOpen)
            return ConnectionResult.NotOpen;

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Открытие вызова с номером '{PhoneNumber}'...", _name, phoneNumber);

        // Initialisation runs once per call to this method, not once per dial retry.
        ConnectionResult result = await InitModemAsync(cancellation).ConfigureAwait(false);
        if (result != ConnectionResult.Ok)
        {
            if (_logger.IsEnabled(LogLevel.Error))
                _logger.LogError("{Name}: Не удалось инициализировать модем: {Result}", _name, result);

            return result;
        }

        int tryCount = 0;
        do
        {
            // Waits 2 s before each retry after the first.
            if (tryCount != 0)
                await Task.Delay(TimeSpan.FromSeconds(2));

            // A 10 ms read drops leftover input, such as a late reply to a previous attempt, along
            // with its local buffer, so it cannot be taken as the dial result.
            _ = await WaitModemAnswerAsync(TimeSpan.FromMilliseconds(10), ModemWaitAnswerMode.Init, cancellation).ConfigureAwait(false);

            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("{Name}: Набор номера '{PhoneNumber}'...", _name, phoneNumber);

            result = await SendModemCommandAsync("ATDT" + phoneNumber + "\r", cancellation);
            if (result != ConnectionResult.Ok)
            {
                if (_logger.IsEnabled(LogLevel.Error))
                    _logger.LogError("{Name}: Не удалось отправить команду вызова по номеру '{PhoneNumber}': {Result}", _name, phoneNumber, result);

                return result;
            }

            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("{Name}: Ожидание соединения c '{PhoneNumber}'...", _name, phoneNumber);

            // The wait is 2 s longer than the S7 value sent in init, so the modem's own answer at
            // the end of its wait can still be read; the default becomes 62 s.
            TimeSpan timeout = _modemSettings.ConnectTimeout != TimeSpan.Zero ? _modemSettings.ConnectTimeout : TimeSpan.FromSeconds(60);
            timeout = timeout.Add(TimeSpan.FromSeconds(2));
            (ConnectionResult result, ModemAnswerCode answerCode) answer = await WaitModemAnswerAsync(timeout, ModemWaitAnswerMode.Connect, cancellation).ConfigureAwait(false);
            if (answer.answerCode == ModemAnswerCode.Connect)
            {
                _isConnected = true;

                if (_logger.IsEnabled(LogLevel.Trace))
                    _logger.LogTrace("{Name}: Соединение c '{PhoneNumber}' установлено", _name, phoneNumber);

                return ConnectionResult.Ok;
            }

            // On a timeout the modem may still be in the call, so the flag is forced true to make
            // CloseCallAsync pulse DTR or escape before hanging up. BUSY, NO CARRIER and similar
            // replies only get ATH.
            if (answer.result == ConnectionResult.Timeout)
            {
                _isConnected = true;
                _ = await CloseCallAsync(cancellation).ConfigureAwait(false);
            }
            else
            {
                _ = await SendHangUpAsync(cancellation).ConfigureAwait(false);
            }

            tryCount++;
        }
        while (tryCount < _modemSettings.ConnectTryCount);

        if (_logger.IsEnabled(LogLevel.Information))
            _logger.LogInformation("{Name}: Не удалось установить соединение c '{PhoneNumber}'", _name, phoneNumber);

        // Io is returned once every attempt has failed, whatever the last reply was.
        return ConnectionResult.Io;
    }

    /// <summary>
    /// Закрытие вызова
    /// </summary>
    internal async Task<ConnectionResult> CloseCallAsync(CancellationToken cancellation)
    {
        if (!_isConnected)
            return ConnectionResult.Ok;

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Закрытие вызова...", _name);

        // The DTR pulse is used only when the stream drives DTR.
        if (_isConnected && _serialStream.IsDtrEnable)
            await BlinkDtrAsync().ConfigureAwait(false);

        // The flag is cleared before the handshake, so a failure below still leaves the driver
        // marked disconnected.
        _isConnected = false;

        // Waits 2 s for OK; if OK arrives, it hangs up. Otherwise it sends +++ and waits again,
        // and after the third wait without OK it sends ATH anyway. Timeouts keep the loop going,
        // while Cancel, NotOpen and Error leave at once.
        int tryCount = 0;
        ConnectionResult result;
        ModemAnswerCode answerCode;
        do
        {
            (result, answerCode) = await WaitModemAnswerAsync(TimeSpan.FromSeconds(2), ModemWaitAnswerMode.Close, cancellation).ConfigureAwait(false);
            if (result is ConnectionResult.Cancel
                or ConnectionResult.NotOpen
                or ConnectionResult.Error)
                return result;

            if (answerCode == ModemAnswerCode.OK)
                return await SendHangUpAsync(cancellation).ConfigureAwait(false);

            tryCount++;
            if (tryCount > 2)
                return await SendHangUpAsync(cancellation).ConfigureAwait(false);

            if (!_serialStream.IsOpen)
                return ConnectionResult.NotOpen;

            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("{Name}: Отмена текущей команды", _name);

            // The escape is sent without CR; if the send fails, the loop ends and that failed
            // result is returned.
            result = await SendModemCommandAsync("+++", cancellation).ConfigureAwait(false);
        } while (result == ConnectionResult.Ok);

        return result;
    }
    #endregion

    #region Внутреннее

    /// <summary>
    /// Sends ATH and expects OK within 2 s; any other reply or a timeout is reported as Timeout.
    /// </summary>
    private async Task<ConnectionResult> SendHangUpAsync(CancellationToken cancellation)
    {
        if (!_serialStream.IsOpen)
            return ConnectionResult.NotOpen;

        ConnectionResult result = await SendModemCommandAsync("ATH\r", cancellation).ConfigureAwait(false);
        if (result != ConnectionResult.Ok)
            return result;

        var answer = await WaitModemAnswerAsync(TimeSpan.FromSeconds(2), ModemWaitAnswerMode.Close, cancellation).ConfigureAwait(false);
        if (answer.answerCode != ModemAnswerCode.OK)
        {
            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("{Name}: Похоже, не смогли закрыть вызов...", _name);

            return ConnectionResult.Timeout;
        }

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Вызов закрыт", _name);

        return ConnectionResult.Ok;
    }

    /// <summary>
    /// Выход в командный режим с помощью снятия DTR
    /// </summary>
    private async Task BlinkDtrAsync()
    {
        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Снимаем DTR на {Timeout} мс для перевода в командный режим...", _name, 20);

        // Pulls DTR low for 20 ms and then raises it again.
        _serialStream.ApplyOptions(new()
        {
            Dtr = false,
        });

        await Task.Delay(TimeSpan.FromMilliseconds(20)).ConfigureAwait(false);

        _serialStream.ApplyOptions(new()
        {
            Dtr = true,
        });
    }

    /// <summary>
    /// PrintModemMsg
    /// </summary>
    private string PrintModemMsg(ReadOnlySpan<byte> msg)
    {
        // Returns an empty string when Trace is off, so building the text costs nothing.
        if (!_logger.IsEnabled(LogLevel.Trace))
            return string.Empty;

        byte[] byteBuffer = new byte[1];
        StringBuilder sb = new();
        // CR and LF appear as <cr> and <lf>, printable ASCII 0x20–0x7E appears as itself, and any
        // other byte becomes two hex digits, e.g. 0x1B becomes <1B>.
        foreach (byte b in msg)
        {
            if (b == 0x0D)
            {
                sb.Append("<cr>");
            }
            else if (b == 0x0A)
            {
                sb.Append("<lf>");
            }
            else if (b >= 0x20 && b <= 0x7E)
            {
                byteBuffer[0] = b;
                _ = sb.Append(Encoding.ASCII.GetString(byteBuffer));
            }
            else
                sb.Append($"<{b:X2}>");
        }
        return sb.ToString();
    }

    private async Task<ConnectionResult> SendModemCommandAsync(string cmd, CancellationToken cancellation)
    {
        if (!_serialStream.IsOpen)
            return ConnectionResult.NotOpen;

        // Encoding.ASCII replaces non-ASCII characters in a number or init string with '?'.
        byte[] request = Encoding.ASCII.GetBytes(cmd);

        if (_logger.IsEnabled(LogLevel.Trace))
            _logger.LogTrace("{Name}: Послано модему:\r\n{Data}", _name, PrintModemMsg(request));

        try
        {
            // OperationCanceledException is caught before the general handler, so cancellation
            // maps to Cancel, not Error.
            await _serialStream.WriteAsync(request, cancellation).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return ConnectionResult.Cancel;
        }
        catch (Exception e)
        {
            _logger.LogError("{Name}: Ошибка при отправке команды модему: {Msg}", _name, e.Message);
            return ConnectionResult.Error;
        }

        return ConnectionResult.Ok;
    }

    /// <summary>
    /// Получает ответ от модема
    /// </summary>
    private async Task<(ConnectionResult result, ModemAnswerCode answerCode)> WaitModemAnswerAsync(TimeSpan timeout, ModemWaitAnswerMode mode, CancellationToken cancellation)
    {
        if (!_serialStream.IsOpen)
            return (ConnectionResult.NotOpen, ModemAnswerCode.None);

        using Buffers buffers = new(requestSize: 1);

        using CancellationTokenSource waitTimeoutCts = CancellationTokenSource.CreateLinkedTokenSource(cancellation);

        // One stopwatch bounds the whole wait across all reads, not each read separately.
        Stopwatch sw = Stopwatch.StartNew();
        int readedCount = 0;

        while (true)
        {
            if (sw.Elapsed > timeout)
                return (ConnectionResult.Timeout, ModemAnswerCode.None);

            // Re-arms the linked source with the time left on each pass, so the pending read is
            // cancelled when the overall timeout runs out; the caller's token is linked in as
            // well.
            waitTimeoutCts.CancelAfter(timeout - sw.Elapsed);

            int readLength;
            try
            {
                readLength = await _serialStream.ReadAsync(buffers.Reply[readedCount..], waitTimeoutCts.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Tells caller cancellation apart from expiry of the internal timeout.
                if (cancellation.IsCancellationRequested)
                    return (ConnectionResult.Cancel, ModemAnswerCode.None);

                return (ConnectionResult.Timeout, ModemAnswerCode.None);
            }
            catch (ObjectDisposedException)
            {
                return (ConnectionResult.NotOpen, ModemAnswerCode.None);
            }
            catch (Exception e)
            {
                _logger.LogError("{Error}", e.Message);
                return (ConnectionResult.Error, ModemAnswerCode.None);
            }

            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("{Name}: Принято от модема:\r\n{Data}", _name, buffers.Reply.Slice(readedCount, readedCount + readLength - readedCount).ToHex());

            // readedCount is the fill level of Reply; each read appends at this offset.
            readedCount += readLength;

            if (readedCount <= 1)
                continue;

            Memory<byte> buffer = buffers.Reply[..readedCount];
            // The shortest full reply, \r\nOK\r\n, is 6 bytes, so a shorter buffer cannot hold a
            // complete line.
            if (buffer.Length < 6)
                continue;

            if (_logger.IsEnabled(LogLevel.Trace))
                _logger.LogTrace("{Name}: Ответ модема:\r\n{Data}", _name, PrintModemMsg(buffer.Span));

            var parced = ModemAnswerParser.Parse(buffer);

            ModemAnswerCode answer = ModemAnswerCode.None;
            int lastIndex = 0;
            // Lines starting with AT are command echoes and are skipped. The first line that
            // matches a known code wins, and lastIndex records how far the lines were consumed.
            foreach (var item in parced)
            {
                lastIndex = item.lastIndex;
                if (item.value.StartsWith("AT"))
                    continue;

                answer = ProcessAnswer(item.value);
                if (answer != ModemAnswerCode.Unknown)
                    break;
            }

            // None here means the regex found no complete line yet; keep reading more bytes.
            if (answer == ModemAnswerCode.None)
                continue;

            if (answer != ModemAnswerCode.Unknown)
                return (ConnectionResult.Ok, answer);

            // Only unrecognised lines were found, so the consumed bytes are dropped by moving the
            // tail to the start; e.g. readedCount 20 and lastIndex 12 leave 8 bytes at offset 0.
            if (lastIndex < readedCount)
            {
                buffers.Reply[lastIndex..readedCount].CopyTo(buffers.Reply);
                readedCount -= lastIndex;
            }
        }
    }

    /// <summary>
    /// Checked in order by prefix, so a reply like CONNECT 33600 maps to Connect.
    /// </summary>
    private static readonly (string name, ModemAnswerCode code)[] _codes = [
        ("OK", ModemAnswerCode.OK),
        ("ERROR", ModemAnswerCode.Error),
        ("NO CARRIER", ModemAnswerCode.NoCarrier),
        ("CONNECT", ModemAnswerCode.Connect),
        ("NO DIALTONE", ModemAnswerCode.NoDialTone),
        ("BUSY", ModemAnswerCode.Busy),
        ("NO ANSWER", ModemAnswerCode.NoAnswer),
    ];

    /// <summary>
    /// Обработка ответа от модема
    /// </summary>
    private static ModemAnswerCode ProcessAnswer(string answer)
    {
        foreach (var item in _codes)
        {
            if (answer.StartsWith(item.name))
                return item.code;
        }

        // Unknown makes WaitModemAnswerAsync skip the line and keep reading.
        return ModemAnswerCode.Unknown;
    }
    #endregion

}
