/*
 * Represents one open BLE connection on the module and bridges its frames to async send, receive
 * and close calls. Sending and closing are raised as events for the owner to turn into device
 * commands. The owner in turn feeds incoming payloads through AcceptFrameFromRemoteNode and the
 * close report through Disonnected, both matched by connection descriptor. A received payload
 * either waits in a queue until read or directly completes a pending receive task.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session
{
    internal class Connection : IConnection
    {
        public event EventHandler<ReadOnlyMemory<byte>>? NeedSendData;
        public event EventHandler? NeedCloseConnection;

        /// <summary>
        /// Payloads that arrived while no receive was pending, oldest first.
        /// </summary>
        private readonly List<ReadOnlyMemory<byte>> _received = [];
        private readonly object _locker = new();
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Pending receive task, set by ReceiveAsync and cleared once a payload completes it.
        /// </summary>
        private TaskCompletionSource<ReadOnlyMemory<byte>>? _receiveTcs;
        private TaskCompletionSource? _closeTcs;

        /// <summary>
        /// Reason from the close report. It stays 0 until Disonnected runs and is passed on in each
        /// SessionException.
        /// </summary>
        private ushort _disconnectionReason;

        internal Connection(BluetoothConnectionOpenedInfoData info)
        {
            Info = info;
            ConnectionDescriptor = info.ConnectionDescriptor;
            State = SessionState.Connected;
        }

        public BluetoothConnectionOpenedInfoData Info { get; private set; }
        public byte ConnectionDescriptor { get; }

        public SessionState State { get; private set; }

        public Task<ReadOnlyMemory<byte>> ReceiveAsync()
        {
            // Once the connection is closed, this throws even if payloads are still queued.
            if (State != SessionState.Connected)
            {
                throw new SessionException(_disconnectionReason, "Соединение разорвано/не установлено");
            }

            lock (_locker)
            {
                if (_received.Count > 0)
                {
                    _logger.Trace("Хотят получить payload, но у нас уже есть данные в массиве. Отдадим их");
                    var buffer = _received[0];
                    _received.RemoveAt(0);
                    return Task.FromResult(buffer);
                }
                if (State != SessionState.Connected)
                {
                    throw new SessionException(_disconnectionReason, "Соединение разорвано/не установлено");
                }
                _logger.Trace("Хотят получить payload, создаём tcs и отдаём таску");
                // RunContinuationsAsynchronously keeps the awaiting code from running inline
                // inside AcceptFrameFromRemoteNode while its lock is held.
                _receiveTcs = new TaskCompletionSource<ReadOnlyMemory<byte>>(TaskCreationOptions.RunContinuationsAsynchronously);
                return _receiveTcs.Task;
            }
        }

        public Task SendAsync(ReadOnlyMemory<byte> data)
        {
            if (State != SessionState.Connected)
            {
                throw new SessionException(_disconnectionReason, "Соединение разорвано/не установлено");
            }
            // Returns as soon as the event handlers return; the task does not wait for the device
            // to confirm delivery.
            NeedSendData?.Invoke(this, data);
            return Task.CompletedTask;
        }

        public Task CloseAsync()
        {
            lock (_locker)
            {
                if (State == SessionState.Closed)
                {
                    return Task.CompletedTask;
                }
                // Repeated calls before the close report share one task, which completes only when
                // Disonnected runs. State stays Connected until then.
                _closeTcs ??= new TaskCompletionSource();
                NeedCloseConnection?.Invoke(this, EventArgs.Empty);
                return _closeTcs.Task;
            }
        }


        internal void Disonnected(BluetoothStatusConnectionCloseData info)
        {
            if (info.ConnectionDescriptor != ConnectionDescriptor) throw new InvalidOperationException("Ошибка в коде");

            lock (_locker)
            {
                // Completes a pending close and fails a pending receive with the reason. After
                // this, calls to ReceiveAsync and SendAsync throw SessionException.
                State = SessionState.Closed;
                _disconnectionReason = info.DisconnectionReason;
                _closeTcs?.SetResult();
                var exception = new SessionException(info.DisconnectionReason, "Соединение закрыто");
                _receiveTcs?.TrySetException(exception);
            }
        }

        internal void AcceptFrameFromRemoteNode(BluetoothFrameFromRemoteNodeData data)
        {
            // The caller must route only frames carrying this connection's descriptor here; any
            // other descriptor throws.
            if (data.ConnectionDescriptor != ConnectionDescriptor) throw new InvalidOperationException("Ошибка в коде");
            lock (_locker)
            {
                if (_receiveTcs != null)
                {
                    // If the pending task has already completed, the payload is logged as an error
                    // and discarded rather than queued.
                    var isSet = _receiveTcs.TrySetResult(data.Data);
                    if (isSet)
                    {
                        _logger.Trace("Положили данные в tcs");
                        _receiveTcs = null;
                    }
                    else
                    {
                        _logger.Error("Пришли данные из соединения, но таска уже завершена");
                    }
                }
                else
                {
                    _logger.Trace("Положили данные в массив, чтобы потом забрали");
                    _received.Add(data.Data);
                }
            }
        }
    }

    public class SessionException : Exception
    {
        /// <summary>
        /// Reason is the disconnection reason taken from the close report.
        /// </summary>
        public SessionException(ushort reason, string message) : base(message)
        {
            Reason = reason;
        }

        public ushort Reason { get; }
    }
}
