/*
 * Wraps a serial port as a stream whose reads come from a background loop. Open applies the
 * options, opens the port and starts a long-running task. That task reads chunks of up to 1024
 * bytes and queues each result, data or failure, on an unbounded channel. ReadAsync and ReadAsync1
 * take from that channel on the caller's side and keep a partly used chunk in a shared leftover
 * slot between calls. Close cancels the reader and waits for it before closing the port, and
 * Dispose also completes the channel so that reads waiting on it return 0. Writes go straight to
 * the port.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Channels;

namespace Valnevia.Hawk.Connections.SerialPort
{
    public sealed class SerialStream : ISerialStream, IDisposable
    {
        /// <summary>
        /// One background read result: either Count valid bytes at the start of Array, of which
        /// those before Offset have already been handed out, or the read failure in Exception.
        /// </summary>
        private sealed class ReadedData
        {
            public byte[] Array { get; set; }
            public int Count { get; set; }
            public int Offset { get; set; }

            public Exception? Exception { get; set; }

            public ReadedData()
            {
                Array = []; Count = 0; Exception = null;
            }
        }

        private readonly System.IO.Ports.SerialPort _port;
        private readonly ILogger _logger;
        /// <summary>
        /// Unbounded, so the reader never blocks on a slow consumer, and chunks wait here until a
        /// read takes them.
        /// </summary>
        private readonly Channel<ReadedData> _channel;
        /// <summary>
        /// Holds the partly used chunk from the previous read. It is read before the channel and
        /// only ever holds a data chunk, never a failure.
        /// </summary>
        private ReadedData? _rest;
        private Task? _readerTask;
        /// <summary>
        /// Created anew on each successful Open. Its token ends the read loop's wait and cancels
        /// the continuation of the current read.
        /// </summary>
        private CancellationTokenSource? _readerTaskToken;
        private bool _disposed;

        public SerialStream(System.IO.Ports.SerialPort port, ILogger<SerialStream> logger)
        {
            _port = port;
            // Port errors are logged in OnPortError and then forwarded through ErrorReceived.
            port.ErrorReceived += OnPortError;
            _logger = logger;
            _channel = Channel.CreateUnbounded<ReadedData>();
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                // Set before closing, so a second Dispose does nothing.
                _disposed = true;
                Close();
                _port.Dispose();
                // Completing the writer makes WaitToReadAsync return false once the queue is
                // empty, so reads waiting on the channel end with 0 instead of hanging.
                _channel.Writer.TryComplete();
            }
        }

        public bool Open(string portName, SerialPortOptions options)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
    
            _port.PortName = portName;
            // Options are applied before Open, so the port opens with the requested settings.
            // Fields left null keep the port's current values.
            ApplyOptions(options);

            try
            {
                _port.Open();
            }
            catch (Exception e)
            {
                // Any open failure is logged and reported as false rather than thrown.
                _logger.LogError(e, "Сбой при открытии порта {PortName}", _port.PortName);
                return false;
            }
            if (_port.IsOpen)
            {
                _readerTaskToken = new();
                // The token is passed both as the state object, which the lambda casts back, and
                // as the start token. LongRunning hints that the blocking loop should get its own
                // thread instead of a pool thread.
                _readerTask = Task.Factory.StartNew(o => AsyncReader((CancellationToken)o!), _readerTaskToken.Token, _readerTaskToken.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
            return _port.IsOpen;
        }

        public void ApplyOptions(SerialPortOptions options)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
            // Each setting is applied only when it has a value, so a partial options object
            // changes just those settings.
            if (options.BaudRate.HasValue) _port.BaudRate = options.BaudRate.Value;
            if (options.DataBits.HasValue) _port.DataBits = options.DataBits.Value;
            if (options.StopBits.HasValue) _port.StopBits = options.StopBits.Value;
            if (options.Parity.HasValue) _port.Parity = options.Parity.Value;
            if (options.Handshake.HasValue) _port.Handshake = options.Handshake.Value;
            if (options.Dtr.HasValue) _port.DtrEnable = options.Dtr.Value;
            if (options.Rts.HasValue) _port.RtsEnable = options.Rts.Value;
        }

        public void StartBreak()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
            // The line stays in the break condition until StopBreak clears it.
            _port.BreakState = true;
            return;
        }

        public void StopBreak()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
            _port.BreakState = false;
            return;
        }


        public void Close()
        {
            if (_port.IsOpen)
            {
                try
                {
                    // Cancelling first makes the reader's wait throw and its loop exit. Waiting
                    // afterwards means the loop has ended before the port is closed.
                    _readerTaskToken?.Cancel();
                    _readerTask?.Wait();
                }
                catch (OperationCanceledException) { }
                catch (Exception e)
                {
                    _logger.LogError(e, "Сбой при закрытии порта {PortName}", _port.PortName);
                }
            }
            // Runs even when the port was never opened or is already closed.
            _port.Close();
        }

        public bool IsOpen => _port.IsOpen;

        public bool IsDsrOn => _port.DsrHolding;

        public bool IsDtrEnable => _port.DtrEnable;

        /// <summary>
        /// Empty while the port is closed, even if a name has been set.
        /// </summary>
        public string PortName => _port.IsOpen ? _port.PortName : string.Empty;

        public void Write(byte[] buffer)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
            _port.Write(buffer, 0, buffer.Length);
        }

        public async ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellation)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));
            // When the base stream cannot write, the bytes are copied to an array for the
            // synchronous Write. Either way, the whole buffer length is reported as written.
            if (_port.BaseStream.CanWrite)
            {
                await _port.BaseStream.WriteAsync(buffer, cancellation).ConfigureAwait(false);
                return buffer.Length;
            }
            _port.Write(buffer.ToArray(), 0, buffer.Length);
            return buffer.Length;
        }


        public async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));

            // Returns at most one queued chunk per call, up to 1024 bytes. What does not fit the
            // buffer is kept and read first by the next call. A chunk carrying a read error is
            // logged and yields 0, the same as an empty read.
            if (_rest != null || await _channel.Reader.WaitToReadAsync(cancellationToken).ConfigureAwait(false))
            {
                // Leftover bytes are served first, without waiting on the channel. Example: a
                // 10-byte chunk read into a 4-byte buffer returns 4, then 4, then 2, and only the
                // last call clears _rest.
                ReadedData? a = _rest;
                if (a == null && !_channel.Reader.TryRead(out a))
                {
                    // If the item is already gone when TryRead runs, the call returns 0 rather
                    // than waiting again.
                    return 0;
                }
                if (a.Exception != null)
                {
                    _logger.LogError(a.Exception, "Сбой при чтении данных из порта {PortName}", _port.PortName);
                    return 0;
                }
                int count = Math.Min(a.Count - a.Offset, buffer.Length);
                a.Array.AsSpan(a.Offset, count).CopyTo(buffer.Span);
                a.Offset += count;
                _rest = a.Offset < a.Count ? a : null;
                return count;
            }
            // Reached when Dispose has completed the channel and nothing is left in it.
            return 0;
        }

        /// <summary>
        /// Drains queued chunks into buffer in one call until it is full, skipping error chunks.
        /// What does not fit is kept and read first by the next call.
        /// </summary>
        public async ValueTask<int> ReadAsync1(Memory<byte> buffer, CancellationToken cancellationToken)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(SerialStream));

            // Only this first wait is awaited. The loop after it takes only what is already
            // queued, so the result can be shorter than the buffer.
            if (_rest != null || await _channel.Reader.WaitToReadAsync(cancellationToken).ConfigureAwait(false))
            {
                var result = 0;
                ReadedData? a = _rest;
                // Example: with an 8-byte buffer, 3 bytes left over and a queued 10-byte chunk,
                // the loop copies the 3, then 5 from the chunk. It keeps that chunk as _rest with
                // Offset 5 and returns 8.
                while (result < buffer.Length && (a != null || _channel.Reader.TryRead(out a)))
                {                    
                    if (a.Exception != null)
                    {
                        _logger.LogError(a.Exception, "Сбой при чтении данных из порта {PortName}", _port.PortName);
                        // Dropping the error chunk lets the loop try the next queued item. If only
                        // error chunks remain, the call returns 0.
                        a = null;
                        continue;
                    }
                    int count = Math.Min(a.Count - a.Offset, buffer.Length - result);
                    a.Array.AsSpan(a.Offset, count).CopyTo(buffer[result..].Span);
                    a.Offset += count;
                    result += count;
                    // _rest and a are cleared together when a chunk is used up, so the loop
                    // condition moves on to TryRead.
                    _rest = a = a.Offset < a.Count ? a : null;
                }
                return result;
            }
            return 0;
        }

        public event System.IO.Ports.SerialErrorReceivedEventHandler? ErrorReceived;

        private void OnPortError(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
        {
            _logger.LogError("Сбой в работе последовательного порта {PortName}: {Error}", _port.PortName, e.EventType);
            // Subscribers get the port's own sender and event arguments after the error has been
            // logged.
            ErrorReceived?.Invoke(sender, e);
        }

        private void AsyncReader(CancellationToken token)
        {
            while (true)
            {
                ReadedData data;
                try
                {
                    // Each call gets a new 1024-byte array, so queued chunks never share a buffer.
                    var task = ReadPart(1024, _readerTaskToken!.Token);
                    // Cancellation ends the loop; a read failure comes back as a data item and
                    // then stops the reader.
                    task.Wait(token);
                    data = task.Result;
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception e)
                {
                    // A failure that arrives once cancellation has been requested ends the loop
                    // quietly instead of queueing an error chunk.
                    if (token.IsCancellationRequested) break;
                    data = new ReadedData { Exception = e };
                }
                _channel.Writer.TryWrite(data);
                // After a failure the reader stops, and no more data is queued until the port is
                // opened again.
                if (data.Exception != null) break;
            }
        }

        private Task<ReadedData> ReadPart(int expectedCount,CancellationToken cancellationToken)
        {
            var data = new ReadedData();
            var bytes = new byte[expectedCount];
            data.Array = bytes;

            // BeginRead and EndRead become a Task<int> that carries the byte count, with the data
            // object passed as the async state.
            return Task<int>.Factory.FromAsync(
                _port.BaseStream.BeginRead,
                _port.BaseStream.EndRead,
                bytes, 0, bytes.Length, data)
                .ContinueWith(x =>
                {
                    int count = 0;
                    try
                    {
                        // GetResult rethrows the read's own exception rather than an
                        // AggregateException, so the IOException filter below can match it.
                        count = x.GetAwaiter().GetResult();
                        data.Count = count;
                    }
                    catch (IOException e)
                    {
                        // Only IOException is stored in the chunk. Other failures fault the
                        // returned task, and AsyncReader turns them into an error chunk.
                        data.Exception = e;
                    }
                    // A read that returns 0 bytes still produces a chunk, with Count 0, which
                    // ReadAsync returns as 0.
                    return data;
                }, cancellationToken);
        }
    }

    /// <summary>
    /// Exposes the stream's options, reads, writes and line state, without open, close or break
    /// control.
    /// </summary>
    public interface ISerialStream
    {
        void ApplyOptions(SerialPortOptions options);
        ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken);
        ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellation);
        bool IsOpen { get; }
        bool IsDsrOn { get; }
        bool IsDtrEnable { get; }
    }
}
