/*
 * Drives Bluetooth LE traffic through an MB-03 device by sending wireless commands and waiting for
 * matching replies via the IMB03DriverInternal instance. BleScanAsync starts a scan, streams
 * device reports until the duration runs out, then stops the scan. SendAndReceiveAsync makes sure
 * a connection exists, closing it first if the parameters changed, opening it through
 * TryConnectAsync and the passkey exchange, and then sends one payload with retries and waits for
 * the remote node's frame. All steps share _connectedHandle, whose byte.MaxValue value means no
 * connection, together with the last-activity time that decides whether a live connection is
 * reopened.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.MB03.Properties;
using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models;
using Valnevia.Hawk.Connections.MB03.Enums;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections.MB03
{
    internal sealed partial class MB03BLEDriver
    {
        /// <summary>
        /// Set by SetConnectionParams when new parameters differ from those of a live connection;
        /// the next SendAndReceiveAsync closes the connection and clears the flag.
        /// </summary>
        private bool _needDisconnect = false;
        /// <summary>
        /// Connection handle received from the device, or byte.MaxValue when there is none. It is
        /// volatile, so a write made on one thread is seen by _isConnected checks on another.
        /// </summary>
        private volatile byte _connectedHandle = byte.MaxValue;
        /// <summary>
        /// Route settings given through SetRouteSettings; when null, _routeSettings uses the
        /// driver's own settings.
        /// </summary>
        private RouteSettings? _settings;
        private IMB03DriverInternal _driver;
        private ILogger _logger;
        private bool _isConnected => _connectedHandle != byte.MaxValue;
        /// <summary>
        /// Supplies AnswerTimeout and RetryCount to every command here, preferring local settings
        /// over the driver's.
        /// </summary>
        private RouteSettings _routeSettings { get => _settings ?? _driver.RouteSettings; }
        /// <summary>
        /// Parameters used to open a connection on demand; null until SetConnectionParams is
        /// called, and SendAndReceiveAsync reports ProtocolViolated while it stays null.
        /// </summary>
        private BleConnectParams _connectionParams;
        /// <summary>
        /// Cleared before each passkey answer so a value left from an earlier attempt cannot turn a
        /// later protocol failure into IncorrectPassword.
        /// </summary>
        private bool _incorrectPassowrd = false;   // true, если удаленное устройство отказало в подключении из-за того, что неправильно указал пароль
        /// <summary>
        /// Time of the last successful open or reply. ConnectToDeviceAsync reopens a live
        /// connection once 20 seconds have passed since this time.
        /// </summary>
        private DateTimeOffset _connectionLastActivityTime;
        /// <summary>
        /// Counts unanswered waits in a row; reset to zero on a successful open or a valid reply.
        /// </summary>
        private int _connectionErrorCount = 0;

        internal MB03BLEDriver(IMB03DriverInternal driver, ILogger logger)
        {
            _driver = driver;
            _logger = logger;
            _connectedHandle = byte.MaxValue;
        }

        /// <summary>
        /// Replaces the driver-wide route settings for this Bluetooth route only; it takes effect
        /// on the next command sent.
        /// </summary>
        internal void SetRouteSettings(RouteSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Stores new connection parameters and decides whether the live connection must be
        /// dropped. Example: connected with address A and pin 1111, then given address A and pin
        /// 2222, so _needDisconnect becomes true. Passing the same four values, passing null, or
        /// calling while not connected clears the flag.
        /// </summary>
        internal void SetConnectionParams(BleConnectParams btConnectionParams)
        {
            if (_isConnected && _connectionParams != null && btConnectionParams != null)
            {
                if (btConnectionParams.BtAddress != _connectionParams.BtAddress ||
                    btConnectionParams.AddressType != _connectionParams.AddressType ||
                    btConnectionParams.Phy != _connectionParams.Phy ||
                    btConnectionParams.Pin != _connectionParams.Pin)
                    _needDisconnect = true;
                else
                    _needDisconnect = false;
            }
            else
                _needDisconnect = false;
            _connectionParams = btConnectionParams;
        }

        /// <summary>
        /// Forgets the handle without sending a close command, so the next request opens a new
        /// connection.
        /// </summary>
        internal void ResetReceived()
        {
            _connectedHandle = byte.MaxValue;
        }

        /// <summary>
        /// Handles a connection-lost message by dropping the handle; the trace line is written only
        /// if a connection was actually live.
        /// </summary>
        internal void CloseConnectionReceived()
        {
            if (_isConnected && _logger.IsEnabled(LogLevel.Trace))
            {
                _logger.LogTrace("Получено сообщение о потере соединения с ПУ");
            }
            _connectedHandle = byte.MaxValue;
        }

        /// <summary>
        /// Получает обнаруженные МБ-устройства.
        /// В случае каких-либо ошибок обнаружения данное асинхронное итеративное действие может выбросить исключение.
        /// </summary>
        /// <param name="cancellation">Токен безопастной отмены операции.</param>
        /// <returns>Набор асинхронных действий для перечисления обнаруженных устройств.</returns>
        internal async IAsyncEnumerable<BleScanResult> BleScanAsync(
            bool allLorlaVexReports,
            TimeSpan duration,
            IProgress progress,
            [EnumeratorCancellation] CancellationToken cancellation)
        {
            // The request part stays minimal because both the start and stop commands carry an
            // empty payload; only the reply buffer is used.
            using (var bufs = new Buffers(1, MB03Driver.BT_BUFSIZE))
            {
                var r_start = await _driver.SendCommandAsync(
                                MB03Command.cmdBluetoothScanerStart,
                                WirelessType.WIRELESS_BLUETOOTH,
                                ReadOnlyMemory<byte>.Empty,
                                bufs.Reply,
                                cancellation,
                                _routeSettings.AnswerTimeout
                            )
                                .ConfigureAwait(false);
                // If the scan could not be started, the caller gets one result with that status
                // and no device, and no stop command is sent.
                if (r_start.Result != ConnectionResult.Complete)
                {
                    yield return new BleScanResult(r_start.Result, null);
                    yield break;
                }
                // The stopwatch drives both the time left for each wait and the progress fraction.
                var sw = Stopwatch.StartNew();
                /**
                 *  Для повышения скорости определения доступных устройств ведем учёт уже
                 *  обнаруженных. Повторные сообщения проигнорируем.
                 */
                var discoveredDevices = new Dictionary<string, BleLorlaVex>();
                progress.Notify(Properties.Resources.BleScanning);
                // Holds the elapsed time at the last progress report, so progress is reported at
                // most once per whole second.
                var progressStep = TimeSpan.Zero;

                while (true)
                {
                    // Each wait is limited to the time still left, so a scan of 10 s whose elapsed
                    // time is 7.5 s waits at most 2.5 s for the next report.
                    var left = duration - sw.Elapsed;
                    if (left < TimeSpan.Zero)
                        break;

                    var r = await _driver.WaitAnswerAsync(
                                    MB03Command.evBluetoothScanerReport,
                                    WirelessType.WIRELESS_BLUETOOTH,
                                    bufs.Reply,
                                    left,
                                    cancellation)
                                .ConfigureAwait(false);
                    // A lost link ends the scan at once with a Disconnected result; the stop
                    // command is not sent in this case.
                    if (r.Result == ConnectionResult.Disconnected)
                    {
                        yield return new BleScanResult(r.Result, null);
                        yield break;
                    }

                    // Cancellation leaves the loop quietly, so the stop command below is still
                    // sent.
                    if (r.Result == ConnectionResult.Cancel)
                        break;

                    // Timeouts and other results fall through, and the loop keeps waiting until
                    // the duration runs out.
                    if (r.Result == ConnectionResult.Complete && !r.Reply.IsEmpty)
                    {
                        var d = ProcessBleScanerReport(
                                    MB03Driver.ExtractData(r.Reply),
                                    allLorlaVexReports ? null : discoveredDevices);
                        // A null result means the report produced no device to hand out, so
                        // nothing is yielded for it.
                        if (d != null)
                        {
                            yield return new BleScanResult(ConnectionResult.Complete, d);
                        }
                    }

                    // Compares whole seconds only. Example: last report at 2.1 s and elapsed now
                    // 3.2 s gives 3 > 2, so 3.2 / 10 = 0.32 is reported for a 10 s scan.
                    if ((int)sw.Elapsed.TotalSeconds > (int)progressStep.TotalSeconds)
                    {
                        progressStep = sw.Elapsed;
                        progress.Notify(progressStep.TotalSeconds / duration.TotalSeconds);
                    }

                    // Checked again after processing so a report that arrived at the very end does
                    // not start another wait with a negative time left.
                    if (sw.Elapsed >= duration)
                        break;
                }

                // Stops the scan after a normal end or a cancellation, with the same caller token
                // and the route's answer timeout.
                var r_end = await _driver.SendCommandAsync(
                                MB03Command.cmdBluetoothScanerStop,
                                WirelessType.WIRELESS_BLUETOOTH,
                                ReadOnlyMemory<byte>.Empty,
                                bufs.Reply,
                                cancellation,
                                _routeSettings.AnswerTimeout
                            )
                                .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Public entry point for one request: it closes a connection whose parameters changed,
        /// opens one if needed, then hands over to the private overload, which holds the retry
        /// loop.
        /// </summary>
        internal async Task<SendAndReceiveResult> SendAndReceiveAsync(
            string connectionName,
            string requestName,
            ReadOnlyMemory<byte> request,
            Memory<byte> replyBuffer,
            CancellationToken cancellation,
            long requestId,
            IConnectionNotifications? notifications)
        {
            // The close uses a default token so that a cancelled caller cannot interrupt it; the
            // handle is then cleared even if the close did not succeed.
            if (_isConnected && _needDisconnect)
            {
                _needDisconnect = false;
                await DisconnectDeviceAsync(_connectedHandle, default).ConfigureAwait(false);
                _connectedHandle = byte.MaxValue;
            }
            if (!_isConnected)
            {
                if (_connectionParams == null)
                    return new SendAndReceiveResult(
                        ConnectionResult.ProtocolViolated,
                        ReadOnlyMemory<byte>.Empty,
                        DateTimeOffset.Now,
                        DateTimeOffset.Now);
                // Opening failures such as IncorrectPassword or NoConnectionSettings are returned
                // to the caller as they are, with an empty reply.
                var tryConnectResult = await TryConnectAsync(_connectionParams, cancellation).ConfigureAwait(false);
                if (tryConnectResult != ConnectionResult.Complete)
                    return new SendAndReceiveResult(
                        tryConnectResult,
                        ReadOnlyMemory<byte>.Empty,
                        DateTimeOffset.Now,
                        DateTimeOffset.Now);
            }

            if (_logger.IsEnabled(LogLevel.Trace))
            {
                _logger.LogTrace("{Name}: Выполнение запроса {RequestName}:\r\n{Request}",
                    connectionName, requestName, request.ToHex());
            }
            return await SendAndReceiveAsync(
                            connectionName,
                            requestName,
                            _connectedHandle,
                            request,
                            replyBuffer,
                            requestId,
                            notifications,
                            cancellation
                        )
                        .ConfigureAwait(false);
        }

        /// <summary>
        /// Calls ConnectToDeviceAsync up to TryCount times. It stops early on Complete, Cancel,
        /// Disconnected or IncorrectPassword, since retrying does not change these. Example:
        /// TryCount 3 and three NotAnSwered results give NoConnectionSettings. With TryCount 0 or 1
        /// the do-while still makes exactly one attempt.
        /// </summary>
        internal async Task<ConnectionResult> TryConnectAsync(BleConnectParams connectionParams, CancellationToken cancellation)
        {
            var tryCount = connectionParams.TryCount;
            ConnectionResult res;
            do
            {
                res = await ConnectToDeviceAsync(connectionParams, cancellation).ConfigureAwait(false);
                if (res == ConnectionResult.Complete || res == ConnectionResult.Cancel || res == ConnectionResult.Disconnected || res == ConnectionResult.IncorrectPassword)
                    return res;
            } while (--tryCount > 0);

            return ConnectionResult.NoConnectionSettings;
        }

        /// <summary>
        /// Unpacks the parameter object into the overload that runs the open and passkey exchange.
        /// </summary>
        private async Task<ConnectionResult> ConnectToDeviceAsync(BleConnectParams btConnectionParams, CancellationToken cancellation)
        {
            return await ConnectToDeviceAsync(
                                btConnectionParams.BtAddress,
                                btConnectionParams.Pin,
                                btConnectionParams.AddressType,
                                btConnectionParams.Phy,
                                btConnectionParams.Timeout,
                                cancellation
                            )
                                .ConfigureAwait(false);
        }

        private async Task<ConnectionResult> ConnectToDeviceAsync(
            string deviceId,
            string pin,
            BtAddressType addressType,
            BtPHY phy,
            TimeSpan timeout,
            CancellationToken cancellation)
        {
            // Reopens when there is no handle or the connection has been idle for 20 seconds or
            // more. Example: last activity 25 s ago, so the open sequence runs again even though a
            // handle exists; otherwise Complete is returned without sending anything.
            if (!_isConnected || ((DateTimeOffset.Now.Subtract(_connectionLastActivityTime)) >= TimeSpan.FromSeconds(20)))
            {
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.LogTrace("Установление связи с устройством {DeviceId}...", deviceId);
                }
                // The request buffer is sized for the open structure and later reused for the
                // smaller passkey answer.
                using (var bufs = new Buffers(Unsafe.SizeOf<OpenConnection>(), MB03Driver.BT_BUFSIZE))
                {
                    var open_info = new OpenConnection(deviceId, addressType, phy);
                    bufs.Request.SetValue(ref open_info);
                    var s = Unsafe.SizeOf<OpenConnection>();

                    // Only the bytes of the open structure are sent, not the whole request buffer.
                    var rres = await _driver.SendCommandAsync(
                                            MB03Command.cmdBluetoothConnectionOpen,
                                            WirelessType.WIRELESS_BLUETOOTH,
                                            bufs.Request[..s],
                                            bufs.Reply,
                                            cancellation,
                                            _routeSettings.AnswerTimeout
                                        )
                                            .ConfigureAwait(false);
                    if (rres.Result != ConnectionResult.Complete)
                    {
                        if (_logger.IsEnabled(LogLevel.Error))
                        {
                            _logger.LogError("Не смогли подключиться к устройству {DeviceId}", deviceId);
                        }
                        return rres.Result;
                    }
                    if (_logger.IsEnabled(LogLevel.Trace))
                    {
                        _logger.LogTrace("Ждём сообщения BluetoothPasskeyRequest от МБ-03 с таймаутом {Ta} мс...", (long)timeout.TotalMilliseconds);
                    }

                    // The first reply is awaited with the connection timeout from the parameters,
                    // not the route's answer timeout, because it may depend on the remote device.
                    var readed = await _driver.WaitAnswerAsync(
                                                    MB03Command.reqBluetoothPasskeyRequest,
                                                    WirelessType.WIRELESS_BLUETOOTH,
                                                    bufs.Reply,
                                                    timeout,
                                                    cancellation
                                                )
                                                    .ConfigureAwait(false);
                    if (readed.Result != ConnectionResult.Complete)
                        return readed.Result;

                    // Starts at zero; if the first reply is not a passkey request,
                    // ProcessConnectionOpen receives this value by reference and may fill it from
                    // the open-info frame.
                    byte connectionHandle = 0;
                    // The reply's frame header decides the path: a passkey request needs the pin
                    // answered before the open info arrives; any other frame is parsed directly as
                    // the open result.
                    if (readed.Reply.Span.PeekValue<FrameHeader>().Command == MB03Command.reqBluetoothPasskeyRequest)
                    {
                        // Takes the handle from the passkey request and checks it against the
                        // address being opened; a mismatch is reported as ProtocolViolated.
                        if (!ProcessPasskeyRequest(readed.Reply, open_info.Address, out connectionHandle))
                            return ConnectionResult.ProtocolViolated;

                        if (_logger.IsEnabled(LogLevel.Trace))
                        {
                            _logger.LogTrace("Отвечаем на запрос пароля для {Address}", deviceId);
                        }
                        _incorrectPassowrd = false;
                        var pass_key_answer = new PassKeyAnswer(connectionHandle, pin);
                        bufs.Request.SetValue(ref pass_key_answer);
                        // The pin answer is sent as a message with no reply of its own; the
                        // outcome comes as a separate open-info event awaited next.
                        var n = await _driver.SendMessageAsync(
                                            MB03Command.reqBluetoothPasskeyRequest,
                                            WirelessType.WIRELESS_BLUETOOTH,
                                            bufs.Request[..Unsafe.SizeOf<PassKeyAnswer>()],
                                            false)
                                        .ConfigureAwait(false);
                        if (n != ConnectionResult.Complete)
                            return n;

                        // The open-info event is awaited into the same reply buffer, replacing the
                        // passkey request, with the route's answer timeout.
                        readed = await _driver.WaitAnswerAsync(
                                                            MB03Command.evBluetoothConnectionOpenInfo,
                                                            WirelessType.WIRELESS_BLUETOOTH,
                                                            bufs.Reply,
                                                            _routeSettings.AnswerTimeout,
                                                            cancellation
                                                        )
                                                            .ConfigureAwait(false);
                        if (readed.Result != ConnectionResult.Complete)
                            return readed.Result;
                    }

                    // A successful parse stores the handle, resets the error count and marks
                    // activity, so the 20-second check starts from now; rres.Result is Complete at
                    // this point.
                    if (ProcessConnectionOpen(readed.Reply, open_info.Address, ref connectionHandle))
                    {
                        _connectedHandle = connectionHandle;
                        _connectionErrorCount = 0;
                        _connectionLastActivityTime = DateTimeOffset.Now;
                        if (_logger.IsEnabled(LogLevel.Trace))
                        {
                            _logger.LogTrace("Установлено соединение с устройством {Address}: connectionHandle = {Handle}", deviceId, connectionHandle);
                        }
                        return rres.Result;
                    }
                    else
                    {
                        // A failed open is reported as IncorrectPassword only if the flag was set
                        // while the reply was being processed; otherwise it is ProtocolViolated.
                        if (_incorrectPassowrd)
                            return ConnectionResult.IncorrectPassword;
                        return ConnectionResult.ProtocolViolated;
                    }
                }
            }
            else
                return ConnectionResult.Complete;
        }

        /// <summary>
        /// Sends the close command for the given handle; the reply is awaited but not inspected,
        /// and the caller clears _connectedHandle.
        /// </summary>
        private async Task DisconnectDeviceAsync(byte connectionHandle, CancellationToken cancellation)
        {
            using (var bufs = new Buffers(Unsafe.SizeOf<CloseConnection>(), MB03Driver.BT_BUFSIZE))
            {
                var close_info = new CloseConnection(connectionHandle);
                bufs.Request.SetValue(ref close_info);
                var rres = await _driver.SendCommandAsync(
                                            MB03Command.cmdBluetoothConnectionClose,
                                            WirelessType.WIRELESS_BLUETOOTH,
                                            bufs.Request.Slice(0, Unsafe.SizeOf<CloseConnection>()),
                                            bufs.Reply,
                                            cancellation,
                                            _routeSettings.AnswerTimeout
                                        )
                                            .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs up to RetryCount attempts of send-then-wait. Cancel and Disconnected end it at
        /// once, with a notification. A reply that fails ProcessDeviceAnswer counts as
        /// ProtocolViolated and is retried. After the last attempt the last status is returned.
        /// Example: RetryCount 3 with three timeouts gives three sends, three NotAnsweredAsync
        /// calls and a NotAnSwered result.
        /// </summary>
        private async Task<SendAndReceiveResult> SendAndReceiveAsync(
            string connectionName,
            string requestName,
            byte connectionHandle,
            ReadOnlyMemory<byte> request,
            Memory<byte> replyBuffer,
            long requestId,
            IConnectionNotifications? notifications,
            CancellationToken cancellation)
        {
            // Marks activity before sending, so a request in progress is not treated as an idle
            // connection by the 20-second reopen check.
            _connectionLastActivityTime = DateTimeOffset.Now;
            var tryCount = _routeSettings.RetryCount;
            var sendTimestamp = DateTimeOffset.Now;
            var tryNumber = 0;
            try
            {
                while (true)
                {
                    ++tryNumber;
                    // Reset on every attempt, so the returned send time is that of the last
                    // attempt.
                    sendTimestamp = DateTimeOffset.Now;
                    var res = await SendDataAsync(
                                        connectionHandle,
                                        request,
                                        cancellation)
                                    .ConfigureAwait(false);
                    if (res == ConnectionResult.Cancel)
                    {
                        if (notifications != null)
                        {
                            await notifications
                                        .CanceledAsync(requestId, requestName, sendTimestamp)
                                        .ConfigureAwait(false);
                        }
                        return new SendAndReceiveResult(
                            res,
                            ReadOnlyMemory<byte>.Empty,
                            DateTimeOffset.Now,
                            sendTimestamp);
                    }
                    if (res == ConnectionResult.Disconnected)
                    {
                        if (notifications != null)
                        {
                            await notifications
                                        .ConnectionErrorAsync(requestId, requestName, new Exception("Disconnected"))
                                        .ConfigureAwait(false);
                        }
                        return new SendAndReceiveResult(
                            res,
                            ReadOnlyMemory<byte>.Empty,
                            DateTimeOffset.Now,
                            sendTimestamp);
                    }
                    // SentAsync is raised for every attempt that was neither cancelled nor
                    // disconnected, including sends the device did not accept.
                    if (notifications != null)
                    {
                        await notifications
                                    .SentAsync(requestId, tryNumber, requestName, request, sendTimestamp)
                                    .ConfigureAwait(false);
                    }

                    if (res != ConnectionResult.Complete)
                    {
                        // The retry message is logged only when more than one attempt is left in
                        // the count.
                        if (tryCount > 1 && _logger.IsEnabled(LogLevel.Trace))
                        {
                            _logger.LogTrace(
                                "{Name}: Повтор команды для запроса '{RequestName}'",
                                connectionName, requestName);
                        }
                    }
                    else
                    {
                        if (_logger.IsEnabled(LogLevel.Trace))
                        {
                            _logger.LogTrace(
                                "{Name}: Ожидаем данные для запроса '{RequestName}'",
                                connectionName, requestName);
                        }

                        // The reply is written into the caller's buffer and then checked by
                        // ProcessDeviceAnswer for the right connection handle.
                        var result = await _driver.WaitAnswerAsync(
                                                        MB03Command.evBluetoothFrameFromRemoteNode,
                                                        WirelessType.WIRELESS_BLUETOOTH,
                                                        replyBuffer,
                                                        _routeSettings.AnswerTimeout,
                                                        cancellation)
                                                    .ConfigureAwait(false);
                        res = result.Result;
                        if (res == ConnectionResult.Cancel)
                        {
                            if (notifications != null)
                            {
                                await notifications
                                            .CanceledAsync(requestId, requestName, sendTimestamp)
                                            .ConfigureAwait(false);
                            }
                            return new SendAndReceiveResult(
                                res,
                                ReadOnlyMemory<byte>.Empty,
                                DateTimeOffset.Now,
                                sendTimestamp);
                        }
                        if (res == ConnectionResult.Disconnected)
                        {
                            if (notifications != null)
                            {
                                await notifications
                                            .ConnectionErrorAsync(requestId, requestName, new Exception("Disconnected"))
                                            .ConfigureAwait(false);
                            }
                            return new SendAndReceiveResult(
                                res,
                                ReadOnlyMemory<byte>.Empty,
                                DateTimeOffset.Now,
                                sendTimestamp);
                        }

                        // A timeout counts as a connection error and is reported with the attempt
                        // number, then falls through to the retry count check.
                        if (result.Result == ConnectionResult.NotAnSwered)
                        {
                            if (_logger.IsEnabled(LogLevel.Trace))
                            {
                                _logger.LogTrace(
                                    "{Name}: Истек таймаут ожидания ответа/Нет ответа от устройства для запроса '{RequestName}'",
                                    connectionName, requestName);
                            }
                            ++_connectionErrorCount;
                            if (notifications != null)
                            {
                                await notifications
                                            .NotAnsweredAsync(requestId, tryNumber, requestName, sendTimestamp)
                                            .ConfigureAwait(false);
                            }
                        }
                        else
                        {
                            if (result.Result == ConnectionResult.Complete
                                && ProcessDeviceAnswer(result.Reply, connectionHandle, replyBuffer, out var readedCount))
                            {
                                var recvTimestamp = DateTimeOffset.Now;
                                // The reply returned covers exactly readedCount bytes as reported
                                // by ProcessDeviceAnswer.
                                var reply = result.Reply.Slice(0, readedCount);
                                if (_logger.IsEnabled(LogLevel.Trace))
                                {
                                    _logger.LogTrace(
                                        "{Name}: Получен ответ от устройства для запроса '{RequestName}' (байт: {ReadedCount})\r\n{Data}",
                                        connectionName, requestName, readedCount, reply.ToHex());
                                }
                                _connectionLastActivityTime = DateTimeOffset.Now;
                                _connectionErrorCount = 0;
                                if (notifications != null)
                                {
                                    await notifications
                                                .ReceivedAsync(requestId, 1, requestName, reply, recvTimestamp)
                                                .ConfigureAwait(false);
                                }
                                return new SendAndReceiveResult(
                                    ConnectionResult.Complete,
                                    reply,
                                    recvTimestamp,
                                    sendTimestamp);
                            }
                            else if (res == ConnectionResult.Complete)
                                res = ConnectionResult.ProtocolViolated;
                        }
                    }

                    // With RetryCount 0 or 1 this ends after the first attempt; with 3 it allows
                    // three attempts.
                    if (--tryCount <= 0)
                    {
                        return new SendAndReceiveResult(
                            res,
                            ReadOnlyMemory<byte>.Empty,
                            DateTimeOffset.Now,
                            sendTimestamp);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from sending, waiting or the notifications is logged, reported
                // through ExceptionCaughtAsync, and turned into a ProtocolViolated result below.
                _logger.LogError(e, "{Name}: Сбой при передаче / чтении данных для запроса '{RequestName}'", connectionName, requestName);
                if (notifications != null)
                {
                    await notifications
                                .ExceptionCaughtAsync(requestId, requestName, e)
                                .ConfigureAwait(false);
                }
            }
            return new SendAndReceiveResult(
                ConnectionResult.ProtocolViolated,
                ReadOnlyMemory<byte>.Empty,
                DateTimeOffset.Now,
                sendTimestamp);
        }

        /// <summary>
        /// Checks a frame from the remote node: the extracted data must hold at least a
        /// FrameRemoteNode header, and the header's handle must match the current connection.
        /// Frames from another handle are rejected with readedCount 0 and are counted as protocol
        /// faults by the caller.
        /// </summary>
        private bool ProcessDeviceAnswer(ReadOnlyMemory<byte> frame, byte connectionHandle, Memory<byte> buffer, out int readedCount)
        {
            readedCount = 0;
            var data = MB03Driver.ExtractData(frame);
            if (data.Length < Unsafe.SizeOf<FrameRemoteNode>())
            {
                return false;
            }
            var hframe = data.ReadValue<FrameRemoteNode>();
            if (hframe.ConnectionHandle != connectionHandle)
            {
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.LogTrace("Получен кадр от соединения с неожидаемым дескриптором");
                }
                return false;
            }
            readedCount = data.Length;
            // The buffer must be at least as long as the extracted data, or CopyTo throws, which
            // the caller's catch turns into ProtocolViolated.
            data.CopyTo(buffer.Span);
            return true;
        }

        /// <summary>
        /// Builds one outgoing frame as a FrameRemoteNode header holding the handle and payload
        /// length, followed by the payload. Example: a 10-byte payload is sent as the header size
        /// plus 10 bytes.
        /// </summary>
        private async Task<ConnectionResult> SendDataAsync(byte connectionHandle, ReadOnlyMemory<byte> data, CancellationToken cancellation)
        {
            using (var bufs = new Buffers(Unsafe.SizeOf<FrameRemoteNode>() + data.Length, MB03Driver.BT_BUFSIZE))
            {
                var frame_info = new FrameRemoteNode(connectionHandle, data.Length);
                bufs.Request.SetValue(ref frame_info);
                // The payload is placed right after the header; the buffer was sized for both.
                data.CopyTo(bufs.Request[Unsafe.SizeOf<FrameRemoteNode>()..]);

                var rres = await _driver.SendCommandAsync(
                                        MB03Command.cmdBluetoothFrameToRemoteNodeSend,
                                        WirelessType.WIRELESS_BLUETOOTH,
                                        bufs.Request[..(Unsafe.SizeOf<FrameRemoteNode>() + data.Length)],
                                        bufs.Reply,
                                        cancellation,
                                        _routeSettings.AnswerTimeout)
                                    .ConfigureAwait(false);
                // Only the device's acceptance of the send is returned here; the remote node's
                // reply is awaited by the caller.
                return rres.Result;
            }
        }
    }
}
