/*
 * Drives a BLE adapter over a serial port: it sends SLIP-wrapped SiLabFrame commands and runs a
 * background read loop that decodes incoming frames and dispatches them by command code. Opening a
 * connection is a two-step exchange. OpenConnection records a pending TaskCompletionSource keyed
 * by address and sends an open command. The task completes only when a later "connection opened"
 * frame for that address arrives, which moves it into the opened list. Connections request sends
 * and closes through events that this class turns into frames. A response detector watches the
 * frame flow, pings when it goes quiet and drives IsOnline.
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.Advertising;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Session;
using Valnevia.Swift.Utils.Helpers;
using NLog;
using System.IO.Ports;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol.CommandData.VersionGet;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

/*
 * Протокол и реализация основаны на документе mb03_csreference_interface_guide.pdf и исходниках от производителя
 * */

public class Mb03Device :
    IMb03,
    IMb03Scanner
{
    /// <summary>
    /// Pending opens keyed by address; an entry is removed on success or cancellation. It is
    /// guarded by _locker because callers and the read thread both touch it.
    /// </summary>
    private readonly Dictionary<BleAddress, TaskCompletionSource<IConnection>>
        _waitingToConnection = new();

    /// <summary>
    /// Only accessed under _locker.
    /// </summary>
    private readonly List<Connection> _openedConnections = new();
    private readonly SerialPort _port;
    private readonly Mb03ResponseDetector _isOnlineDetector;
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly object _locker = new object();

    public Mb03Device()
    {
        // The port name given here is replaced by the one passed to Start before the port is
        // opened.
        _port = new SerialPort("COM3", 921600, Parity.None, 8, StopBits.One);
        _port.DtrEnable = false;
        _port.RtsEnable = false;
        _port.Handshake = Handshake.None;

        // The detector's timer starts here, before the port is open. Send is a no-op while the
        // port is closed, so pings it requests at that point go nowhere.
        _isOnlineDetector = new Mb03ResponseDetector(() => _port.IsOpen);
        _isOnlineDetector.IsOnlineChanged += _responseDetector_IsOnlineChanged;
        _isOnlineDetector.NeedSendFrame += _responseDetector_NeedSendFrame;
    }

    /// <summary>
    /// Any failure while opening the port or sending the first command is swallowed and only forces
    /// the detector offline.
    /// </summary>
    public void Start(string serialPortName)
    {
        try
        {
            _logger.Trace( $"МБ-03. Открываю порт {serialPortName}");
            if (_port.IsOpen)
            {
                throw new InvalidOperationException("Порт уже открыт");
            }

            _port.PortName = serialPortName;
            _port.Open();
            _logger.Trace( $"МБ-03 порт открыт");

            // A version request is sent first, so the device answers right away and refreshes the
            // detector.
            Send(Frames.VersionGet);

            // The read loop runs until the port is closed; Stop ends it by closing the port.
            Task.Run(ReadLoop);
        }
        catch
        {
            _isOnlineDetector.ForceSet(false);
        }
    }

    public void Stop()
    {
        _logger.Trace( $"МБ-03 Останов");
        _port.Close();
    }

    public bool IsOnline
    {
        get;
        private set;
    }

    public event EventHandler<BleScannerReportData>? AdvReceived;
    public event EventHandler<bool>? IsOnlineChanged;

    /// <summary>
    /// An address may have only one open in progress, and a second call throws. A connection that
    /// is already Connected is returned at once. A stale entry for that address is dropped before a
    /// new open starts.
    /// </summary>
    public Task<IConnection> OpenConnection(RemoteHostIdentity remoteHostIdentity,
        CancellationToken cancellation)
    {
        TaskCompletionSource<IConnection> tcs;
        lock (_locker)
        {
            if (_waitingToConnection.TryGetValue(remoteHostIdentity.Address, out _))
            {
                throw new InvalidOperationException(
                    "Эта сессия в процессе открытия. Дождитесь реакции сторой таски...");
            }

            var opened =
                _openedConnections.Find(x => x.Info.Address == remoteHostIdentity.Address);
            if (opened != null)
            {
                if (opened.State == SessionState.Connected)
                    return Task.FromResult(opened as IConnection);

                _openedConnections.Remove(opened);
            }

            // Continuations run asynchronously because SetResult is called on the read thread
            // while _locker is held.
            tcs = new TaskCompletionSource<IConnection>(
                TaskCreationOptions.RunContinuationsAsynchronously);

            _waitingToConnection[remoteHostIdentity.Address] = tcs;
        }

        // TrySetCanceled fails once the task has already completed, so a late cancellation leaves
        // the opened connection alone.
        cancellation.Register(() =>
        {
            lock (_locker)
            {
                if (tcs.TrySetCanceled())
                    _waitingToConnection.Remove(remoteHostIdentity.Address);
            }
        });
        var payload = new ConnectionOpenData(
            remoteHostIdentity.Address,
            remoteHostIdentity.AddressType,
            remoteHostIdentity.Phy);
        var frame = new SiLabFrame(CommandCode.BleConnectionOpen_0x33, payload.ToArray());
        Send(frame);

        return tcs.Task;
    }

    public void StartScanner()
    {
        _logger.Trace($"МБ-03 запущен сканнер");
        if (!_port.IsOpen)
        {
            throw new InvalidOperationException("Порт не открыт");
        }

        Send(Frames.BleScannerStart);
    }

    public void StopScanner()
    {
        _logger.Trace( $"МБ-03 остановлен сканнер");
        if (!_port.IsOpen)
        {
            throw new InvalidOperationException("Порт не открыт");
        }


        Send(Frames.BleScannerStop);
    }

    /// <summary>
    /// Writes nothing if the port is closed. Callers on the caller's thread, the timer and the read
    /// thread all reach this method.
    /// </summary>
    private void Send(SiLabFrame frame)
    {
        if (!_port.IsOpen)
        {
            return;
        }

        var wrappedBytes = SlipWrapper.Wrap(frame);
        var bytes = wrappedBytes.ToArray();

        var hex = bytes.ToArray().ToHexString(" ");
        _logger.Trace($"Send: {hex}");
        _logger.Trace($"{frame}");

        _port.Write(bytes, 0, bytes.Length);
    }

    private void ReadLoop()
    {
        var readBuf = new byte[1024];
        // The buffer is created once outside the loop, so whatever it holds carries over between
        // reads.
        var buffer = new MyBuffer();

        while (_port.IsOpen)
        {
            try
            {
                var received = _port.Read(readBuf, 0, readBuf.Length);
                var hex = readBuf.AsSpan(0, received).ToArray().ToHexString(" ");

                _logger.Trace($"");
                _logger.Trace($"Received: {hex}");

                foreach (var frame in buffer.AddToBufferAndGetFrames(
                             readBuf.AsMemory(0, received)))
                {
                    _logger.Trace($"");
                    // Formatting a frame for the log doubles as a parse check: a frame whose text
                    // form throws is skipped and never dispatched.
                    try
                    {
                        _logger.Trace($"{frame}");

                    }
                    catch (Exception e)
                    {
                        _logger.Warn(e,
                            $"Исключение при разборе кадра. Возможно кадр некорректный и он будет пропущен");
                        continue;
                    }

                    AcceptFrame(frame);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                 _logger.Error(e);
            }
        }
    }

    private const ushort FrameFromRemoteNodeOk = 0;

    private void AcceptFrame(SiLabFrame frame)
    {
        // Every received frame, whatever its type, counts as a sign of life for the detector.
        _isOnlineDetector.Accept(frame);

        if (frame.CommandCode == CommandCode.BleScanerReport_0x32)
        {
            var payload2 = new BleScannerReportData(frame.Data);
            AdvReceived?.Invoke(this, payload2); // необходимо для обнаружения устройств
        }

        else if (frame.CommandCode == CommandCode.BleConnectionOpen_0x33)
        {
            if (frame.Data.Length != 2)
            {
                throw new ProtocolException("Косяк в ответе");
                // на самом деле не косяк, я могу например отправить открытие соединения до того, как в ответ получу от МБ-03 информацию о открытом соединении
            }

            // The two-byte status is read in machine byte order. A nonzero value is only logged,
            // so the pending open task keeps waiting until it is cancelled.
            var code = BitConverter.ToUInt16(frame.Data);
            if (code != 0)
            {
                _logger.Error($"Косяк! Соединение не открыто");
            }
        }

        else if (frame.CommandCode == CommandCode.BluetoothConnectionOpenedInfo_0x2D)
        {
            var payload = new BluetoothConnectionOpenedInfoData(frame.Data);
            lock (_locker)
            {
                if (!_waitingToConnection.TryGetValue(payload.Address,
                        out var taskCompletionSource))
                {
                    _logger.Error(
                        $"Либо МБ-03 косячит и отправил нам фрейм об открытии соединения, которые мы не запрашивали, либо косяк в нашем коде");
                    return;
                }

                // The send and close handlers are attached before SetResult, so the caller can use
                // the connection as soon as the task completes.
                var connection = new Connection(payload);
                _waitingToConnection.Remove(payload.Address);
                _openedConnections.Add(connection);

                connection.NeedSendData += Session_NeedSendData;
                connection.NeedCloseConnection += Session_NeedCloseConnection;
                taskCompletionSource.SetResult(connection);
            }
        }
        else if (frame.CommandCode == CommandCode.BluetoothFrameToRemoteNodeSend_0x23)
        {
            // Zero (FrameFromRemoteNodeOk) means the device accepted the outgoing data frame.
            var payload = BitConverter.ToUInt16(frame.Data);
            if (payload != FrameFromRemoteNodeOk)
            {
                _logger.Error($"Косяк! Код ошибки {payload}");
            }
        }
        else if (frame.CommandCode == CommandCode.BluetoothStatusFrameToRemoteNodeSend_0x24)
        {
            var payload = new BluetoothStatusFrameToRemoteNodeSendData(frame.Data);
            if (payload.RequestStatus != BluetoothRequestStatus.Ok)
            {
                _logger.Error($"Это ошибка отправки данных? Как реагировать?");
            }
        }

        else if (frame.CommandCode == CommandCode.BluetoothFrameFromRemoteNode_0x25)
        {
            var payload = new BluetoothFrameFromRemoteNodeData(frame.Data);

            Connection? connection;
            lock (_locker)
            {
                // The lookup happens under the lock, but the frame is delivered outside it.
                connection = _openedConnections.Find(x =>
                    x.ConnectionDescriptor == payload.ConnectionDescriptor);
            }

            if (connection == null)
            {
                _logger.Error($"Либо МБ-03 косячит и отправил нам фрейм c данными от удалённого устрйойства, которого нет нашем списке, либо косяк в нашем коде");
                return;
            }

            connection.AcceptFrameFromRemoteNode(payload);
        }
        else if (frame.CommandCode == CommandCode.BluetoothStatusConnectionClose_0x2A)
        {
            var payload = new BluetoothStatusConnectionCloseData(frame.Data);
            Connection? connection = null;
            lock (_locker)
            {
                connection = _openedConnections.Find(x =>
                    x.ConnectionDescriptor == payload.ConnectionDescriptor);
                if (connection == null)
                {
                    _logger.Error($"Либо МБ-03 косячит и отправил нам фрейм закрытия соединения от удалённого устрйойства, которого нет нашем списке, либо косяк в нашем коде");
                    return;
                }

                // A closed connection leaves the list only when this frame arrives; a locally
                // requested close just sends the command.
                _logger.Trace($"Соединение с {connection.Info.Address} закрыто по причине {payload.DisconnectionReason}");
                _openedConnections.Remove(connection);
                connection.Disonnected(payload);
            }
        }
        else if (frame.CommandCode
                 is CommandCode.Nop_0x02
                 or CommandCode.BleScanerStart_0x30)
        {
        }
        else if (frame.CommandCode == CommandCode.VerisonGet_0x03)
        {
            // The version reply layout depends on the frame's protocol version; other versions are
            // ignored.
            if (frame.ProtocolVersion == ProtocolVersion.V1)
            {
                var payloadV1 = new VersionGetResponseVer1(frame.Data);
                _logger.Trace(payloadV1);
            }
            else if (frame.ProtocolVersion == ProtocolVersion.V2)
            {
                var payload2 = new VersionGetResponseVer2(frame.Data);
                _logger.Trace(payload2);
            }
        }
        else
        {
            _logger.Warn($"Не учитывается {frame}");
        }
    }

    private void Session_NeedCloseConnection(object sender, EventArgs e)
    {
        var connection = (Connection) sender;
        // The payload is the single byte of the connection descriptor. The connection stays in the
        // opened list until the device reports the close with 0x2A.
        var frame = new SiLabFrame(CommandCode.BluetoothConnectionClose_0x29,
            new[] {connection.ConnectionDescriptor});
        Send(frame);
    }

    private void Session_NeedSendData(object sender, ReadOnlyMemory<byte> e)
    {
        // The payload pairs the sender's descriptor with the data; the device's acceptance comes
        // back later as a 0x23 status.
        var data = e;

        var payload = new BluetoothFrameToRemoteNodeSendData(((Connection) sender).ConnectionDescriptor, data);
        var frame = new SiLabFrame(CommandCode.BluetoothFrameToRemoteNodeSend_0x23,
            payload.ToArray());

        Send(frame);
    }

    private void _responseDetector_NeedSendFrame(object sender, SiLabFrame e)
    {
        Send(e);
    }

    /// <summary>
    /// IsOnline simply mirrors the detector and re-raises its change event.
    /// </summary>
    private void _responseDetector_IsOnlineChanged(object sender, bool e)
    {
        IsOnline = e;
        IsOnlineChanged?.Invoke(this, e);
    }
}
