/*
 * Drives the MB03 modem over a serial port. Send builds a frame of header, data and CRC,
 * SLIP-escapes it and writes it under a lock. A background thread started by OpenAsync decodes the
 * SLIP bytes, checks each frame in Accept and hands it to the first registered waiter that
 * matches. Non-answer frames go first to the BLE and ZigBee drivers for resets, closed links and
 * network changes; those nobody waits for are kept, up to 64, for WaitAnswerAsync to take later.
 * SendCommandAsync registers its waiter before writing, and OpenAsync must run first because it
 * opens the port and starts the reader.
 */
using System.IO.Ports;
using Microsoft.Extensions.Logging;
using Valnevia.Hawk.Connections.MB03.Enums;
using Valnevia.Hawk.Connections.MB03.Models;
using Valnevia.Hawk.Connections.MB03.Models.Bluetooth;
using Valnevia.Hawk.Connections.MB03.Models.ZigBee;
using Valnevia.Hawk.Extensions;

namespace Valnevia.Hawk.Connections.MB03;

/// <summary>
/// The MB03 radio modem on a serial port (921600 8N1): SLIP-framed frames of a FrameHeader, the
/// data and a CRC-16/CCITT-FALSE (low byte first). A background reader matches answers to the
/// command sent, keeps the modem's events for whoever waits for them and passes resets, closed
/// links and network changes to the BLE and ZigBee drivers it carries. The BLE code of this part
/// reads success and silence as Complete and NotAnSwered, the ZigBee code as Ok and Timeout; each
/// gets its own words.
/// </summary>
public sealed class MB03Driver : IMB03DriverInternal, IMB03BLEDriver, IMB03ZigBeeDriver, IDisposable
{
    /// <summary>
    /// Size of the reply buffer SendMessageAsync allocates when it waits for an answer.
    /// </summary>
    internal const int BT_BUFSIZE = 512;
    /// <summary>
    /// Cap on unclaimed modem events; when a 65th arrives, Accept drops the oldest.
    /// </summary>
    private const int MaxKeptEvents = 64;

    private readonly SerialPort _port;
    private readonly ILogger _logger;
    private readonly MB03BLEDriver _ble;
    private readonly MB03ZigBeeDriver _zigBee;
    /// <summary>
    /// Guards _events and _waiters, which the reader thread and the callers both touch.
    /// </summary>
    private readonly object _lock = new();
    private readonly List<byte[]> _events = new();
    private readonly List<Waiter> _waiters = new();
    /// <summary>
    /// Serialises port writes so two callers' SLIP frames cannot interleave on the wire.
    /// </summary>
    private readonly object _writeLock = new();
    private Thread _reader;

    public MB03Driver(string portName, RouteSettings routeSettings, ILogger logger)
    {
        // The 200 ms read timeout lets ReadLoop wake up regularly and see that the port was
        // closed.
        _port = new SerialPort(portName, 921600, Parity.None, 8, StopBits.One) { ReadTimeout = 200, Handshake = Handshake.None };
        RouteSettings = routeSettings;
        _logger = logger;
        _ble = new MB03BLEDriver(this, logger);
        _zigBee = new MB03ZigBeeDriver(this, logger);
    }

    public RouteSettings? RouteSettings { get; }

    public bool IsOpen => _port.IsOpen;

    /// <summary>
    /// Stays at the unknown value if the revision answer carries fewer than two data bytes.
    /// </summary>
    public ushort ProtocolRevision { get; private set; } = Consts.UnknownProtocolRevision;

    /// <summary>Opens the port and asks the modem for its protocol revision.</summary>
    public async Task<ConnectionResult> OpenAsync(CancellationToken cancellation)
    {
        // Only open failures are caught here and reported as NotOpen; other exceptions reach the
        // caller.
        try
        {
            _port.Open();
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException)
        {
            _logger.LogError(e, "МБ-03: порт {Port} не открыт", _port.PortName);
            return ConnectionResult.NotOpen;
        }
        // The reader must run before the first command, or its answer would never be picked up.
        _reader = new Thread(ReadLoop) { IsBackground = true, Name = "MB03 " + _port.PortName };
        _reader.Start();

        var reply = new byte[64];
        var r = await SendCommandAsync(MB03Command.cmdProtocolRevisionGet, WirelessType.WIRELESS_NONE, ReadOnlyMemory<byte>.Empty, reply,
            cancellation, RouteSettings!.AnswerTimeout).ConfigureAwait(false);
        if (r.Result != ConnectionResult.Complete) return r.Result;
        var data = ExtractData(r.Reply);
        if (data.Length >= sizeof(ushort)) ProtocolRevision = data.ReadValue<ushort>();
        return ConnectionResult.Complete;
    }

    public async Task<VersionResult> GetVersionAsync(CancellationToken cancellation)
    {
        var reply = new byte[128];
        var r = await SendCommandAsync(MB03Command.cmdVersionGet, WirelessType.WIRELESS_NONE, ReadOnlyMemory<byte>.Empty, reply,
            cancellation, RouteSettings!.AnswerTimeout).ConfigureAwait(false);
        if (r.Result != ConnectionResult.Complete) return new VersionResult(r.Result);
        var data = ExtractData(r.Reply);
        // The answer is read at fixed offsets: error code at 0, hardware revision at 2, ZigBee
        // version at 3 and BLE version at 12. Fewer than 14 bytes counts as a protocol violation.
        if (data.Length < 14) return new VersionResult(ConnectionResult.ProtocolViolated);
        return new VersionResult(ConnectionResult.Complete,
            new VersionInfo(BitConverter.ToUInt16(data), data[2], BitConverter.ToUInt16(data[3..]), BitConverter.ToUInt16(data[12..])));
    }

    public IAsyncEnumerable<BleScanResult> BleScanAsync(bool allReports, TimeSpan duration, IProgress progress, CancellationToken cancellation) =>
        _ble.BleScanAsync(allReports, duration, progress, cancellation);

    public Task<NetworkInfoResult> GetZigBeeNetworkInfoAsync(CancellationToken cancellation) => _zigBee.GetNetworkInfoAsync(cancellation);

    public IAsyncEnumerable<NeighborResult> GetZigBeeNeighborsAsync(IProgress progress, CancellationToken cancellation) =>
        _zigBee.GetNeighborAsync(progress, cancellation);

    public IAsyncEnumerable<EnergyScanResult> ZigBeeEnergyScanAsync(TimeSpan duration, IProgress progress, CancellationToken cancellation) =>
        _zigBee.ZigBeeEnergyScanAsync(duration, progress, cancellation);

    public IAsyncEnumerable<ActiveScanResult> ZigBeeActiveScanAsync(TimeSpan duration, IProgress progress, CancellationToken cancellation) =>
        _zigBee.ZigBeeActiveScanAsync(duration, progress, cancellation);

    public void SetBleRouteSettings(RouteSettings settings) => _ble.SetRouteSettings(settings);

    public void SetBleConnectionParams(BleConnectParams connectionParams) => _ble.SetConnectionParams(connectionParams);

    public Task<SendAndReceiveResult> SendAndReceiveBleAsync(string connectionName, string requestName, ReadOnlyMemory<byte> request,
        Memory<byte> replyBuffer, CancellationToken cancellation, long requestId, IConnectionNotifications? notifications = null) =>
        _ble.SendAndReceiveAsync(connectionName, requestName, request, replyBuffer, cancellation, requestId, notifications);

    public void SetZigBeeRouteSettings(RouteSettings settings) => _zigBee.SetRouteSettings(settings);

    public Task<ConnectionResult> SetZigBeeNetworkParamsAsync(NetworkSettings networkSettings, CancellationToken cancellation) =>
        _zigBee.SetNetworkParamsAsync(networkSettings, cancellation);

    public Task<SendAndReceiveResult> SendAndReceiveZigBeeAsync(string connectionName, string requestName, ushort appAddress,
        ReadOnlyMemory<byte> request, Memory<byte> replyBuffer, CancellationToken cancellation, long requestId,
        IConnectionNotifications? notifications = null) =>
        _zigBee.SendAndReceiveAsync(connectionName, requestName, appAddress, request, replyBuffer, cancellation, requestId, notifications);

    /// <summary>The data of a whole frame (header, data, CRC).</summary>
    internal static ReadOnlySpan<byte> ExtractData(ReadOnlyMemory<byte> frame) => ExtractData(frame.Span);

    /// <summary>
    /// MinMB03FrameSize minus the CRC is the header size, so the data starts right after the header
    /// and runs for the header's Length. The caller must pass a frame whose Length has already been
    /// checked.
    /// </summary>
    internal static ReadOnlySpan<byte> ExtractData(ReadOnlySpan<byte> frame)
    {
        var header = frame.PeekValue<FrameHeader>();
        return frame.Slice(Consts.MinMB03FrameSize - Consts.CRC16Size, header.Length);
    }

    public async Task<ReceiveResult> SendCommandAsync(MB03Command cmd, WirelessType wtype, ReadOnlyMemory<byte> msgData,
        Memory<byte> replyBuffer, CancellationToken cancellation, TimeSpan timeout)
    {
        // The waiter is registered before the frame is written, so an answer that arrives at once
        // still finds it. take is false because Accept never keeps answers.
        var waiter = Register((h, _) => h.Command == cmd && h.Type == FrameType.Answer, take: false);
        if (!Send(cmd, FrameType.Command, wtype, msgData.Span))
        {
            Unregister(waiter);
            return new ReceiveResult(ConnectionResult.Disconnected, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now);
        }
        var result = await Wait(waiter, wtype, replyBuffer, timeout, cancellation).ConfigureAwait(false);
        if (result.Result == Success(wtype))
        {
            var data = ExtractData(result.Reply);
            // Only for commands that answer with a bare status word: a status of exactly
            // CommandStatusSize bytes other than success becomes Error, whatever the radio type.
            if (AnswersWithStatus(cmd) && data.Length == Consts.CommandStatusSize && BitConverter.ToUInt16(data) != Consts.CommandStatusSuccess)
            {
                _logger.LogTrace("МБ-03: команда {Command} отклонена, статус {Status}", cmd, BitConverter.ToUInt16(data));
                return result with { Result = ConnectionResult.Error };
            }
        }
        return result;
    }

    /// <summary>
    /// Waits for the modem's next event of this kind, or one that ends the same procedure (a link
    /// opened without a passkey, a refused passkey, a network state change, a finished scan). An
    /// event that came before the call is taken too.
    /// </summary>
    public Task<ReceiveResult> WaitAnswerAsync(MB03Command cmd, WirelessType wtype, Memory<byte> buffer, TimeSpan timeout,
        CancellationToken cancellation)
    {
        // take is true: an unclaimed event already kept by Accept satisfies this call at once and
        // is removed, so it is delivered only once.
        var waiter = Register((h, data) => h.Type != FrameType.Answer && (h.Command == cmd || EndsSameProcedure(cmd, h.Command, data)), take: true);
        return Wait(waiter, wtype, buffer, timeout, cancellation);
    }

    public Task<ConnectionResult> SendMessageAsync(MB03Command cmd, WirelessType wtype, ReadOnlyMemory<byte> data, bool waitAnswer)
    {
        // Uses a fresh buffer and no cancellation, and keeps only the result code, not the reply.
        if (waitAnswer)
            return SendCommandAsync(cmd, wtype, data, new byte[BT_BUFSIZE], default, RouteSettings!.AnswerTimeout)
                .ContinueWith(t => t.Result.Result, TaskScheduler.Default);
        // A message to one of the modem's own requests (a passkey) goes back as its answer.
        var type = cmd == MB03Command.reqBluetoothPasskeyRequest ? FrameType.Answer : FrameType.Command;
        // Without waiting, success only means the bytes were written to an open port.
        return Task.FromResult(Send(cmd, type, wtype, data.Span) ? ConnectionResult.Complete : ConnectionResult.Disconnected);
    }

    public void Close()
    {
        _port.Close();
        // Closing the port makes ReadLoop leave its loop and fail the remaining waiters; the join
        // waits up to two seconds for that.
        _reader?.Join(2000);
    }

    public void Dispose() => Close();

    /// <summary>
    /// Lets a wait end when the procedure takes another path. For example, a passkey wait ends when
    /// the link opens without one, and a link-open wait ends when the passkey result's second byte
    /// is non-zero.
    /// </summary>
    private static bool EndsSameProcedure(MB03Command waited, MB03Command got, ReadOnlySpan<byte> data) => (waited, got) switch
    {
        (MB03Command.reqBluetoothPasskeyRequest, MB03Command.evBluetoothConnectionOpenInfo) => true,
        (MB03Command.evBluetoothConnectionOpenInfo, MB03Command.evBluetoothPasskeyConfirmResult) => data.Length > 1 && data[1] != 0,
        (MB03Command.evZigBeeNetworkCrushed, MB03Command.evZigBeeNetworkStateChanged) => true,
        (MB03Command.evZigBeeEnergyScanReport or MB03Command.evZigBeeActiveScanReport, MB03Command.evZigBeeScanComplete) => true,
        _ => false
    };

    /// <summary>Commands whose answer is only a status word (0: done).</summary>
    private static bool AnswersWithStatus(MB03Command cmd) => cmd is MB03Command.cmdBluetoothConnectionOpen
        or MB03Command.cmdBluetoothConnectionClose or MB03Command.cmdBluetoothFrameToRemoteNodeSend
        or MB03Command.cmdBluetoothScanerStart or MB03Command.cmdBluetoothScanerStop
        or MB03Command.cmdZigBeeNetworkStart or MB03Command.cmdZigBeeNetworkLeave or MB03Command.cmdZigBeeFrameToRemoteNodeSend;

    /// <summary>
    /// BLE and ZigBee callers expect different codes for the same success, and Silence does the
    /// same for a timeout.
    /// </summary>
    private static ConnectionResult Success(WirelessType wtype) => wtype == WirelessType.WIRELESS_ZIGBEE ? ConnectionResult.Ok : ConnectionResult.Complete;

    private static ConnectionResult Silence(WirelessType wtype) => wtype == WirelessType.WIRELESS_ZIGBEE ? ConnectionResult.Timeout : ConnectionResult.NotAnSwered;

    private delegate bool FrameMatch(FrameHeader header, ReadOnlySpan<byte> data);

    private sealed record Waiter(FrameMatch Match, TaskCompletionSource<byte[]> Frame);

    private Waiter Register(FrameMatch match, bool take)
    {
        // Continuations run asynchronously, so the caller's code never runs on the reader thread
        // while Accept holds _lock.
        var waiter = new Waiter(match, new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously));
        lock (_lock)
        {
            if (take)
            {
                // The search over kept events and the adding of the waiter happen under one lock,
                // so an event that Accept stores in between cannot be missed.
                var kept = _events.FindIndex(f => match(f.AsSpan().PeekValue<FrameHeader>(), ExtractData(f.AsSpan())));
                if (kept >= 0)
                {
                    waiter.Frame.SetResult(_events[kept]);
                    _events.RemoveAt(kept);
                    return waiter;
                }
            }
            _waiters.Add(waiter);
        }
        return waiter;
    }

    private void Unregister(Waiter waiter)
    {
        lock (_lock) _waiters.Remove(waiter);
    }

    private async Task<ReceiveResult> Wait(Waiter waiter, WirelessType wtype, Memory<byte> buffer, TimeSpan timeout, CancellationToken cancellation)
    {
        try
        {
            // A TimeoutException comes either from the timeout or from ReadLoop failing the waiter
            // after the port has gone.
            var frame = await waiter.Frame.Task.WaitAsync(timeout, cancellation).ConfigureAwait(false);
            if (frame.Length > buffer.Length) return new ReceiveResult(ConnectionResult.BufferOverflow, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now);
            frame.CopyTo(buffer);
            return new ReceiveResult(Success(wtype), buffer[..frame.Length], DateTimeOffset.Now);
        }
        catch (TimeoutException)
        {
            // With a closed port, the timeout is reported as Disconnected instead of the radio's
            // silence code.
            return new ReceiveResult(_port.IsOpen ? Silence(wtype) : ConnectionResult.Disconnected, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now);
        }
        catch (OperationCanceledException)
        {
            return new ReceiveResult(ConnectionResult.Canceled, ReadOnlyMemory<byte>.Empty, DateTimeOffset.Now);
        }
        finally
        {
            // Always removes the waiter; if Accept has already removed it, this does nothing.
            Unregister(waiter);
        }
    }

    private bool Send(MB03Command cmd, FrameType type, WirelessType wtype, ReadOnlySpan<byte> data)
    {
        var frame = new byte[Consts.MinMB03FrameSize + data.Length];
        var span = frame.AsSpan();
        span.WriteValue(new FrameHeader(cmd, type, wtype, data.Length));
        data.CopyTo(span);
        // The CRC covers the header and the data and is stored low byte first. For example, 0x29B1
        // is written as 0xB1 then 0x29.
        var crc = Crc(frame.AsSpan(0, frame.Length - Consts.CRC16Size));
        frame[^2] = (byte)crc;
        frame[^1] = (byte)(crc >> 8);

        // The leading End byte ends any noise already on the line; ReadLoop ignores the empty
        // frame it creates.
        var slip = new List<byte>(frame.Length + 8) { Consts.End };
        foreach (var b in frame)
        {
            // End and Esc inside the frame become two-byte escapes, so a lone End only ever marks
            // a frame boundary.
            if (b == Consts.End) slip.AddRange([Consts.Esc, Consts.EscEnd]);
            else if (b == Consts.Esc) slip.AddRange([Consts.Esc, Consts.EscEsc]);
            else slip.Add(b);
        }
        slip.Add(Consts.End);
        if (_logger.IsEnabled(LogLevel.Trace)) _logger.LogTrace("МБ-03 <- {Command}: {Data}", cmd, data.ToHex());
        lock (_writeLock)
        {
            // Checked inside the write lock, so a false return means the frame was never written.
            if (!_port.IsOpen) return false;
            _port.Write(slip.ToArray(), 0, slip.Count);
        }
        return true;
    }

    private void ReadLoop()
    {
        var frame = new List<byte>();
        var escaped = false;
        var buffer = new byte[1024];
        while (_port.IsOpen)
        {
            int count;
            try
            {
                count = _port.Read(buffer, 0, buffer.Length);
            }
            catch (TimeoutException)
            {
                // A read timeout only means silence on the line; the loop rechecks IsOpen and
                // reads again.
                continue;
            }
            catch (Exception e) when (e is IOException or InvalidOperationException or OperationCanceledException)
            {
                break;
            }

            for (var i = 0; i < count; i++)
            {
                var b = buffer[i];
                if (b == Consts.End)
                {
                    // An End byte completes the frame; empty frames between two End bytes are
                    // skipped.
                    if (frame.Count > 0) Accept(frame.ToArray());
                    frame.Clear();
                    escaped = false;
                }
                else if (escaped)
                {
                    // The byte after Esc maps EscEnd to End and EscEsc to Esc, and any other byte
                    // passes through as it is.
                    frame.Add(b == Consts.EscEnd ? Consts.End : b == Consts.EscEsc ? Consts.Esc : b);
                    escaped = false;
                }
                else if (b == Consts.Esc) escaped = true;
                else if (frame.Count < Consts.MaxMB03FrameSize) frame.Add(b);
            }
        }

        // Whoever still waits learns that the modem is gone.
        lock (_lock)
        {
            // Failing each waiter with a timeout lets Wait report Disconnected, because the port
            // is closed by then.
            foreach (var waiter in _waiters) waiter.Frame.TrySetException(new TimeoutException());
            _waiters.Clear();
        }
    }

    private void Accept(byte[] frame)
    {
        if (frame.Length < Consts.MinMB03FrameSize) return;
        var header = frame.AsSpan().PeekValue<FrameHeader>();
        var crc = Crc(frame.AsSpan(0, frame.Length - Consts.CRC16Size));
        // A frame is accepted only when its length equals header plus declared data plus CRC and
        // the CRC matches; anything else is logged and dropped.
        if (frame.Length != Consts.MinMB03FrameSize + header.Length || frame[^2] != (byte)crc || frame[^1] != (byte)(crc >> 8))
        {
            _logger.LogWarning("МБ-03: кадр с ошибкой отброшен: {Frame}", frame.AsSpan().ToHex());
            return;
        }
        var data = ExtractData(frame.AsSpan());
        if (_logger.IsEnabled(LogLevel.Trace)) _logger.LogTrace("МБ-03 -> {Command} ({Type}): {Data}", header.Command, header.Type, data.ToHex());

        // The radio drivers hear about resets, closed links and network changes before any waiter
        // gets the frame, so their state is updated first.
        if (header.Type != FrameType.Answer)
        {
            switch (header.Command)
            {
                case MB03Command.evResetReason:
                    _ble.ResetReceived();
                    _zigBee.ResetReceived();
                    break;
                case MB03Command.evBluetoothStatusConnectionClose:
                    _ble.CloseConnectionReceived();
                    break;
                case MB03Command.evZigBeeNetworkCrushed:
                    _zigBee.NetworkCrushedReceived();
                    break;
                case MB03Command.evZigBeeNetworkStateChanged:
                    _zigBee.NetworkStateChangedReceived(data);
                    break;
            }
        }

        lock (_lock)
        {
            Waiter waiter = null;
            foreach (var w in _waiters)
            {
                // Waiters are checked in the order they registered, and only the first match
                // receives the frame. Match runs under _lock on the reader thread.
                if (!w.Match(header, data)) continue;
                waiter = w;
                break;
            }
            if (waiter != null)
            {
                _waiters.Remove(waiter);
                waiter.Frame.TrySetResult(frame);
            }
            else if (header.Type != FrameType.Answer)
            {
                // An answer nobody waits for is dropped; only events are kept, with the oldest
                // removed at the cap.
                if (_events.Count == MaxKeptEvents) _events.RemoveAt(0);
                _events.Add(frame);
            }
        }
    }

    /// <summary>CRC-16/CCITT-FALSE: polynomial 0x1021, initial 0xFFFF, no final XOR.</summary>
    private static ushort Crc(ReadOnlySpan<byte> data)
    {
        // Each byte is XORed into the high byte and shifted out MSB first. For the ASCII string
        // "123456789" the result is 0x29B1.
        ushort crc = 0xFFFF;
        foreach (var b in data)
        {
            crc ^= (ushort)(b << 8);
            for (var i = 0; i < 8; i++)
                crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
        }
        return crc;
    }
}
