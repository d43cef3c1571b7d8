/*
 * Exchanges byte frames over a SerialStream for a named route and reports each step to the logger
 * and to an optional notifications sink. Each public send or receive call checks disposal, bumps a
 * shared request counter, and then hands off to SendInternalAsync or ReceiveInternalAsync.
 * SendAndReceiveAsync repeats the send-then-read pair whenever the read times out, up to
 * RouteSettings.RetryCount extra times. Reading gathers chunks into the caller's buffer until the
 * caller's predicate accepts a reply, the buffer fills, or the per-read timeout or caller
 * cancellation fires. Options, break signalling and the error event go straight to the stream.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;


namespace Valnevia.Hawk.Connections.SerialPort;

/// <summary>
/// Соединение на основе последовательного порта
/// </summary>
public sealed class SerialPortConnection : ConnectionBase, ISerialConnection
{
    /// <summary>
    /// The stream may be shared with other owners, so it is disposed only when _disposeSerialStream
    /// was passed as true.
    /// </summary>
    private readonly SerialStream _serialStream;
    private readonly bool _disposeSerialStream;
    /// <summary>
    /// Incremented once per public call, not per retry, so every notification about the attempts of
    /// one request carries the same number.
    /// </summary>
    private long _counter;
    /// <summary>
    /// Once set, the public send, receive, options and break methods throw ObjectDisposedException;
    /// IsOpen and ErrorReceived still reach the stream.
    /// </summary>
    private bool _disposedValue;

    /// <summary>
    /// Конструктор
    /// </summary>
    public SerialPortConnection(string name,
        SerialStream serialStream,
        RouteSettings settings,
        ILogger<SerialPortConnection> logger,
        bool disposeSerialStream = false)
        : base(name, settings, logger)
    {
        // This overload passes no notifications sink to the base, so the Notifications checks
        // below skip every notification.
        _serialStream = serialStream;
        _disposeSerialStream = disposeSerialStream;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public SerialPortConnection(string name,
        SerialStream serialStream,
        RouteSettings settings,
        IConnectionNotifications? notifications,
        ILogger<SerialPortConnection> logger,
        bool disposeSerialStream = false)
        : base(name, notifications, settings, logger)
    {
        _serialStream = serialStream;
        _disposeSerialStream = disposeSerialStream;
    }

    /// <summary>
    /// Получить данные через соединение
    /// </summary>
    /// <param name="requestName">Название запроса</param>
    /// <param name="replyBuffer">Буфер для принимаемого ответа на запрос</param>
    /// <param name="isFullReply">Предикат, определяющий, что в полученном из ответе содержится весь ожидаемый ответ </param>
    /// <param name="cancellation">Токен отмены запроса</param>
    public Task<ReceiveResult> ReceiveAsync(string requestName,
        Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply,
        CancellationToken cancellation)
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        // A bare receive makes one attempt, numbered 1, with no retry.
        ++_counter;
        return ReceiveInternalAsync(requestName, replyBuffer, isFullReply, cancellation, tryNumber: 1);
    }

    /// <summary>
    /// Отправить данные через соединение и получить ответ
    /// </summary>
    /// <param name="requestName">Название запроса</param>
    /// <param name="request">Данные запроса</param>
    /// <param name="replyBuffer">Буфер для принимаемого ответа на запрос</param>
    /// <param name="isFullReply">Предикат, определяющий, что в полученном из ответе содержится весь ожидаемый ответ </param>
    /// <param name="cancellation">Токен отмены запроса</param>
    public async Task<SendAndReceiveResult> SendAndReceiveAsync(string requestName,
        ReadOnlyMemory<byte> request,
        Memory<byte> replyBuffer,
        IsFullReplyDelegate isFullReply,
        CancellationToken cancellation)
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        // Starts at zero and is incremented at the top of the loop, so the first attempt is
        // numbered 1 in logs and notifications.
        int tryNumber = 0;
        ++_counter;

        do
        {
            ++tryNumber;

            var sendResult = await SendInternalAsync(requestName, request, tryNumber, cancellation).ConfigureAwait(false);
            // A failed send (Closed, Canceled or Exception) ends the call at once without a retry,
            // and both timestamps are the send time.
            if (sendResult.Result != ConnectionResult.Success)
                return new SendAndReceiveResult(sendResult.Result, ReadOnlyMemory<byte>.Empty, sendResult.Timestamp, sendResult.Timestamp);

            // Checked here so that a token cancelled during the send does not start a read that
            // would only wait to be cancelled.
            if (cancellation.IsCancellationRequested)
                return new SendAndReceiveResult(ConnectionResult.Canceled, ReadOnlyMemory<byte>.Empty, sendResult.Timestamp, sendResult.Timestamp);

            var readResult = await ReceiveInternalAsync(requestName, replyBuffer, isFullReply, cancellation, tryNumber).ConfigureAwait(false);
            // Only Timeout falls through to a resend; Success, Closed, MemoryOverflow, Exception
            // and Canceled are passed back as they are.
            if (readResult.Result != ConnectionResult.Timeout)
                return new SendAndReceiveResult(readResult.Result, readResult.Reply, readResult.Timestamp, sendResult.Timestamp);

            if (cancellation.IsCancellationRequested)
                return new SendAndReceiveResult(ConnectionResult.Canceled, ReadOnlyMemory<byte>.Empty, readResult.Timestamp, sendResult.Timestamp);
        }
        while (tryNumber <= RouteSettings.RetryCount);

        // Reached only when every attempt timed out; both timestamps are the current time rather
        // than those of the last attempt.
        return new SendAndReceiveResult(ConnectionResult.Timeout, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now, DateTimeOffset.Now);
    }

    /// <summary>
    /// Отправить данные через соединение
    /// </summary>
    /// <param name="requestName">Название запроса</param>
    /// <param name="request">Данные запроса</param>
    /// <param name="cancellation">Токен отмены запроса</param>
    public Task<SendResult> SendAsync(string requestName, ReadOnlyMemory<byte> request, CancellationToken cancellation)
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        ++_counter;
        return SendInternalAsync(requestName, request, tryNumber: 1, cancellation);
    }

    /// <inheritdoc/>
    public bool IsOpen => _serialStream.IsOpen;

    /// <inheritdoc/>
    public event SerialErrorReceivedEventHandler? ErrorReceived
    {
        // Handlers are attached directly to the stream, so they keep firing for as long as the
        // stream lives, even after this connection is disposed.
        add { _serialStream.ErrorReceived += value; }
        remove { _serialStream.ErrorReceived -= value; }
    }

    /// <inheritdoc/>
    public void ChangeOptions(SerialPortOptions options)
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        _serialStream.ApplyOptions(options);
    }

    /// <inheritdoc/>
    public void StartBreak()
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        _serialStream.StartBreak();
    }

    /// <inheritdoc/>
    public void StopBreak()
    {
        if (_disposedValue)
            throw new ObjectDisposedException("SerialPortConnection: " + Name);

        _serialStream.StopBreak();
    }

    /// <summary>
    /// The guard makes repeat calls harmless; the stream is disposed only on the explicit path and
    /// only when this connection owns it.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                if (_disposeSerialStream)
                    _serialStream.Dispose();
            }
            _disposedValue = true;
        }
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <inheritdoc/>
    public ValueTask DisposeAsync()
    {
        // Disposal does no asynchronous work, so the async form runs the synchronous one and
        // returns a completed task.
        Dispose();
        return ValueTask.CompletedTask;
    }

    #region Вспомогательные методы

    private async Task<SendResult> SendInternalAsync(string requestName,
        ReadOnlyMemory<byte> data,
        int tryNumber,
        CancellationToken cancellation)
    {
        // Taken before the open check and the write, so the success and failure results carry the
        // time the send started.
        var timestamp = DateTimeOffset.Now;
        // A closed stream gives Closed with no log entry and no notification.
        if (!_serialStream.IsOpen)
            return new SendResult(ConnectionResult.Closed, timestamp);

        try
        {
            LogRequest(requestName, data.Span, tryNumber);
            // Cancellation during the write surfaces as OperationCanceledException and becomes
            // Canceled below.
            await _serialStream.WriteAsync(data, cancellation).ConfigureAwait(false);

            // An exception thrown by the sink is caught by the handler below, so the send is then
            // reported as Exception even though the bytes were written.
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
        catch (Exception ex)
        {
            Logger.LogError(ex, "{Name}: Сбой при отправке данных для запроса '{RequestName}'", Name, requestName);
            if (Notifications != null)
                await Notifications.ExceptionCaughtAsync(_counter, requestName, ex).ConfigureAwait(false);

            return new SendResult(ConnectionResult.Exception, timestamp);
        }
    }

    private async Task<ReceiveResult> ReceiveInternalAsync(string requestName,
        Memory<byte> buffer,
        IsFullReplyDelegate isFullReply,
        CancellationToken cancellation,
        int tryNumber)
    {
        // Counts the bytes gathered so far; on timeout or failure, the bytes up to this point are
        // handed back as a partial reply.
        int offset = 0;
        var timestamp = DateTimeOffset.Now;
        try
        {
            if (!_serialStream.IsOpen)
                return new ReceiveResult(ConnectionResult.Closed, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now);

            LogWaitData(requestName);

            // Linking lets either the caller's token or the answer timeout stop a read, and the
            // catch tells them apart by checking the caller's token.
            using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellation);
            int index = 1;
            while (true)
            {
                // Re-armed before each read, so AnswerTimeout limits the gap between chunks, not
                // the whole reply: with 500 ms, three chunks arriving 400 ms apart succeed after
                // 1200 ms.
                cancellationTokenSource.CancelAfter(RouteSettings.AnswerTimeout);
                // Reads only into the unused tail of the buffer, so earlier chunks stay in place.
                int count = await _serialStream.ReadAsync(buffer[offset..], cancellationTokenSource.Token).ConfigureAwait(false);
                timestamp = DateTimeOffset.Now;
                // The slice length works out to count, so the log shows the same new bytes as the
                // notification.
                LogReceivedData(requestName, buffer.Slice(offset, offset + count - offset).Span);

                // index numbers the chunks within this attempt, starting at 1.
                if (Notifications != null)
                    await Notifications.ReceivedAsync(_counter, index, requestName, buffer.Slice(offset, count), timestamp).ConfigureAwait(false);

                offset += count;
                // The predicate sees every byte gathered so far and may return a smaller slice as
                // the reply.
                if (isFullReply(buffer[..offset], out var reply))
                    return new ReceiveResult(ConnectionResult.Success, reply, timestamp);

                index++;
                // With a 16-byte buffer and reads of 10 and 6 bytes that the predicate rejects,
                // offset reaches 16 and the full buffer is returned as MemoryOverflow.
                if (offset >= buffer.Length)
                    return new ReceiveResult(ConnectionResult.MemoryOverflow, buffer[..offset], timestamp);
            }
        }
        catch (OperationCanceledException)
        {
            // If the caller's token is not set, the linked source must have fired from
            // CancelAfter, so the result is a timeout.
            var result = cancellation.IsCancellationRequested ? ConnectionResult.Canceled : ConnectionResult.Timeout;
            // Both the log entry and the notification for a timeout or cancel are issued only when
            // a notifications sink is present.
            if (Notifications != null)
            {
                if (result == ConnectionResult.Timeout)
                {
                    Logger.LogInformation("{Name}: Таймаут ожидания ответа '{Timeout}' при чтении данных для запроса '{RequestName}'. Попытка №{AttemptNumber}", Name, RouteSettings.AnswerTimeout, requestName, tryNumber);
                    await Notifications.NotAnsweredAsync(_counter, tryNumber, requestName, timestamp).ConfigureAwait(false);
                }
                else if (result == ConnectionResult.Canceled)
                {
                    Logger.LogInformation("{Name}: Отмена запроса '{RequestName}' пользователем", Name, requestName);
                    await Notifications.CanceledAsync(_counter, requestName, timestamp).ConfigureAwait(false);
                }
            }
            // Partial bytes received before the timeout or cancel are returned alongside the
            // result.
            return new ReceiveResult(result, buffer[..offset], DateTimeOffset.Now);
        }
        catch (Exception ex)
        {
            // Any other read failure is logged and returned as Exception, together with whatever
            // bytes had already arrived.
            Logger.LogError(ex, "{Name}: Сбой при чтении данных для запроса '{RequestName}'", Name, requestName);
            if (Notifications != null)
                await Notifications.ExceptionCaughtAsync(_counter, requestName, ex).ConfigureAwait(false);

            return new ReceiveResult(ConnectionResult.Exception, buffer[..offset], DateTimeOffset.Now);
        }
    }

    #endregion Вспомогательные методы
}
