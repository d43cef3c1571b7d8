/*
 * Wraps a socket supplied by the caller as a named connection that can send a request, receive a
 * reply, or do both with retries, and reports each outcome as a ConnectionResult code instead of
 * throwing. SendAndReceiveAsync runs SendInternalAsync and then ReceiveInternalAsync, and repeats
 * the pair only when the receive times out, for at most RouteSettings.RetryCount extra attempts.
 * Received chunks build up in the caller's buffer until isFullReply accepts them or the buffer is
 * full. Each public call increments a shared counter that is passed to every Notifications
 * callback. After Dispose or DisposeAsync every public operation throws, and the socket is closed
 * only when disposeSocket was true.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace Valnevia.Hawk.Connections.TcpIp
{
    /// <summary>
    /// Open TCP connection
    /// </summary>
    public sealed class TcpConnection : ConnectionBase, ITcpConnection
    {
        /// <summary>
        /// Socket given by the caller; who closes it is decided by _disposeSocket.
        /// </summary>
        private readonly Socket _socket;
        /// <summary>
        /// When false, disposing this object leaves the socket open for the caller to manage.
        /// </summary>
        private readonly bool _disposeSocket;

        /// <summary>
        /// Request number, incremented once per public call and not per retry, so every
        /// notification for one request carries the same value.
        /// </summary>
        private long _counter;
        /// <summary>
        /// Set by the first Dispose or DisposeAsync call; once set, the public operations throw
        /// ObjectDisposedException.
        /// </summary>
        private bool _disposed;

        public TcpConnection(string name, Socket socket, RouteSettings settings,
            ILogger<TcpConnection> logger, bool disposeSocket = false)
            : base(name, settings, logger)
        {
            _socket = socket;
            _disposeSocket = disposeSocket;
        }

        public TcpConnection(string name, Socket socket, RouteSettings settings, IConnectionNotifications? notifications,
            ILogger<TcpConnection> logger, bool disposeSocket = false)
            : base(name, notifications, settings, logger)
        {
            _socket = socket;
            _disposeSocket = disposeSocket;
        }

        /// <summary>
        /// Only the first call does any work. A failing Disconnect is ignored, so the socket is
        /// still disposed.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (_disposed) return;
            _disposed = true; // устанавливаем полное освобождение 1 раз

            if (!_disposeSocket) return;

            // Passing false to Disconnect means the socket cannot be reused. Any exception is
            // ignored, for example when the peer has already closed the connection.
            try { _socket.Disconnect(false); } catch { }
            _socket.Dispose();
        }

        /// <inheritdoc />
        public async ValueTask DisposeAsync()
        {
            GC.SuppressFinalize(this);

            if (_disposed) return;
            _disposed = true; // устанавливаем полное освобождение 1 раз

            if (!_disposeSocket) return;

            // Same as Dispose: a disconnect error must not stop the socket from being disposed.
            try { await _socket.DisconnectAsync(false); } catch { }
            _socket.Dispose();
        }

        /// <summary>
        /// Socket.Connected reports the state as of the socket's last operation, so a peer that has
        /// gone away may still read as connected.
        /// </summary>
        public bool IsConnected => _socket?.Connected ?? false;

        /// <summary>
        /// A single receive attempt with tryNumber 1 and no retry; the counter still counts it as a
        /// new request.
        /// </summary>
        public Task<ReceiveResult> ReceiveAsync(string requestName, // умышленно без CallerMemberName
            Memory<byte> replyBuffer, IsFullReplyDelegate isFullReply, CancellationToken cancellation)
        {
            if (_disposed)
                throw new ObjectDisposedException($"TcpConnection: {Name}");

            _counter++;

            return ReceiveInternalAsync(requestName, replyBuffer, isFullReply, cancellation);
        }

        public Task<SendResult> SendAsync(string requestName, ReadOnlyMemory<byte> request, CancellationToken cancellation)
        {
            if (_disposed)
                throw new ObjectDisposedException($"TcpConnection: {Name}");

            _counter++;

            // A standalone send is always reported as attempt 1.
            return SendInternalAsync(requestName, request, 1, cancellation);
        }

        /// <summary>
        /// Only a receive timeout causes a retry. A failed send and every other receive result
        /// (success, overflow, connection failure, cancel) are returned at once. With RetryCount 2,
        /// tryNumber runs 1, 2, 3; after attempt 3 the check 3 &lt;= 2 fails and the loop ends, so
        /// there are RetryCount + 1 attempts in total.
        /// </summary>
        public async Task<SendAndReceiveResult> SendAndReceiveAsync(string requestName, // умышленно без CallerMemberName
            ReadOnlyMemory<byte> request, Memory<byte> replyBuffer,
            IsFullReplyDelegate isFullReply, CancellationToken cancellation)
        {
            if (_disposed)
                throw new ObjectDisposedException($"TcpConnection: {Name}");

            // The counter is incremented once before the loop, so all attempts share one request
            // number and are told apart by tryNumber.
            int tryNumber = 0;
            _counter++;

            do {

                tryNumber++;

                var sr = await SendInternalAsync(requestName, request, tryNumber, cancellation).ConfigureAwait(false);

                if (sr.Result != ConnectionResult.Success)
                {
                    // Nothing was received, so both timestamps are the send time.
                    return new SendAndReceiveResult(
                        sr.Result, ReadOnlyMemory<byte>.Empty, sr.Timestamp, sr.Timestamp);
                }

                // If the caller cancels after the send finishes, no receive is started.
                if (cancellation.IsCancellationRequested)
                {
                    return new SendAndReceiveResult(
                        ConnectionResult.Canceled, ReadOnlyMemory<byte>.Empty, sr.Timestamp, sr.Timestamp);
                }

                // Each attempt fills replyBuffer from offset 0 again, so bytes from an attempt
                // that timed out are overwritten.
                var rr = await ReceiveInternalAsync(requestName, replyBuffer, isFullReply, cancellation, tryNumber)
                    .ConfigureAwait(false);

                if (rr.Result != ConnectionResult.Timeout)
                {
                    // The first timestamp is the reply time and the second is the send time of
                    // this attempt.
                    return new SendAndReceiveResult(rr.Result, rr.Reply, rr.Timestamp, sr.Timestamp);
                }

                if (cancellation.IsCancellationRequested)
                {
                    return new SendAndReceiveResult(
                        ConnectionResult.Canceled, ReadOnlyMemory<byte>.Empty, rr.Timestamp, sr.Timestamp);
                }
            }
            while (tryNumber <= RouteSettings.RetryCount);

            // Every attempt timed out; both timestamps are the current time, not the send times.
            return new SendAndReceiveResult(ConnectionResult.Timeout, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, DateTimeOffset.Now);
        }

        /// <summary>
        /// The timestamp is taken before sending and is used as the send time in both the result
        /// and the notifications. Canceled, socket and other exceptions map to Canceled,
        /// ConnectionFailed and UnknownError.
        /// </summary>
        private async Task<SendResult> SendInternalAsync(string requestName, ReadOnlyMemory<byte> data,
            int tryNumber, CancellationToken cancellation)
        {
            var timestamp = DateTimeOffset.Now;
            try
            {
                await _socket.SendAsync(data, cancellation).ConfigureAwait(false);

                if (Notifications != null)
                    await Notifications.SentAsync(_counter, tryNumber, requestName, data, timestamp).ConfigureAwait(false);

                return new SendResult(ConnectionResult.Success, timestamp);

            }
            catch (OperationCanceledException)
            {
                Logger.LogInformation("{Name}: Отмена запроса '{RequestName}' пользователем", Name, requestName);

                if (Notifications != null)
                    await Notifications.CanceledAsync(_counter, requestName, timestamp).ConfigureAwait(false);

                return new SendResult(ConnectionResult.Canceled, timestamp);
            }
            catch (SocketException ex)
            {
                Logger.LogWarning("{Name}: Сетевой сбой при отправке данных для запроса '{RequestName}': {Message} ({SocketErrorCode})",
                    Name, requestName, ex.Message, ex.SocketErrorCode);

                if (Notifications != null)
                    await Notifications.ConnectionErrorAsync(_counter, requestName, ex).ConfigureAwait(false);

                return new SendResult(ConnectionResult.ConnectionFailed, timestamp);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "{Name}: Сбой при отправке данных для запроса '{RequestName}'", Name, requestName);

                if (Notifications != null)
                    await Notifications.ExceptionCaughtAsync(_counter, requestName, ex).ConfigureAwait(false);

                return new SendResult(ConnectionResult.UnknownError, timestamp);
            }
        }

        /// <summary>
        /// Reads into the buffer at offset received until isFullReply accepts the bytes so far or
        /// the buffer is full. For example, with a 10-byte buffer, reads of 4 and then 6 bytes that
        /// are never accepted end with BufferOverflow and all 10 bytes.
        /// </summary>
        private async Task<ReceiveResult> ReceiveInternalAsync(string requestName,
            Memory<byte> buffer, IsFullReplyDelegate isFullReply, CancellationToken cancellation, int tryNumber = 1)
        {
            int received = 0;
            var timestamp = DateTimeOffset.Now;

            if (Logger.IsEnabled(LogLevel.Trace))
                Logger.LogTrace("{Name}: Ожидаем данные из соединения для запроса '{RequestName}'", Name, requestName);

            // The linked source lets the catch block tell a caller cancel (the caller's token is
            // set) apart from the timeout (only the linked one is set).
            using var timeoutTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellation);

            try
            {
                int messageNumber = 1;

                do
                {
                    // The timer restarts before every read, so AnswerTimeout limits the wait for
                    // each chunk, not the total receive time.
                    timeoutTokenSource.CancelAfter(RouteSettings.AnswerTimeout);

                    int result = await _socket.ReceiveAsync(buffer[received..], timeoutTokenSource.Token)
                        .ConfigureAwait(false);

                    // A read of 0 bytes means the peer closed the connection; throwing sends it to
                    // the SocketException handler, which reports ConnectionFailed.
                    if (result == 0)  // сеть прервана, а ошибка не выброшена
                        throw new SocketException((int)SocketError.ConnectionReset);

                    timestamp = DateTimeOffset.Now;

                    if (Notifications != null)
                        await Notifications.ReceivedAsync(_counter, messageNumber, requestName,
                            buffer.Slice(received, result), timestamp).ConfigureAwait(false);

                    received += result;

                    // isFullReply sees every byte received so far and chooses which slice to
                    // return as the reply.
                    if (isFullReply(buffer[..received], out var reply))
                    {
                        return new ReceiveResult(ConnectionResult.Success, reply, timestamp);
                    }

                    // Numbers the chunks for the notifications, starting at 1.
                    messageNumber++;
                }
                while (received < buffer.Length);

                // нехватет буфера
                return new ReceiveResult(ConnectionResult.BufferOverflow, buffer[..received], timestamp);
            }
            catch (OperationCanceledException)
            {
                var result = cancellation.IsCancellationRequested ? ConnectionResult.Canceled : ConnectionResult.Timeout;

                if (result == ConnectionResult.Timeout)
                {
                    Logger.LogInformation("{Name}: Таймаут ожидания ответа '{Timeout}' при чтении данных для запроса '{RequestName}'. Попытка №{AttemptNumber}",
                        Name, RouteSettings.AnswerTimeout, requestName, tryNumber);

                    if (Notifications != null)
                        await Notifications.NotAnsweredAsync(_counter, tryNumber, requestName, timestamp).ConfigureAwait(false);
                }
                else if (result == ConnectionResult.Canceled)
                {
                    Logger.LogInformation("{Name}: Отмена запроса '{RequestName}' пользователем", Name, requestName);

                    if (Notifications != null)
                        await Notifications.CanceledAsync(_counter, requestName, timestamp).ConfigureAwait(false);
                }

                // Any bytes received before the timeout or cancel are still returned.
                return new ReceiveResult(result, buffer[..received], DateTimeOffset.Now);
            }
            catch (SocketException ex)
            {
                Logger.LogInformation("{Name}: Сетевой сбой при чтении данных для запроса '{RequestName}': {Message} ({SocketErrorCode})",
                    Name, requestName, ex.Message, ex.SocketErrorCode);

                if (Notifications != null)
                    await Notifications.ConnectionErrorAsync(_counter, requestName, ex).ConfigureAwait(false);

                // The bytes received before the failure are returned together with
                // ConnectionFailed.
                return new ReceiveResult(ConnectionResult.ConnectionFailed, buffer[..received], DateTimeOffset.Now);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "{Name}: Сбой при чтении данных для запроса '{RequestName}'", Name, requestName);

                if (Notifications != null)
                    await Notifications.ExceptionCaughtAsync(_counter, requestName, ex).ConfigureAwait(false);

                // Any other exception is reported as UnknownError, and the partial data is still
                // returned.
                return new ReceiveResult(ConnectionResult.UnknownError, buffer[..received], DateTimeOffset.Now);
            }
        }
    }
}
