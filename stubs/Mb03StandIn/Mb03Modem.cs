// Stand-in for the MB03 radio modem (a device, not the product): it speaks the modem's serial
// protocol - SLIP-framed frames of command (1), flags (2), length (2), data, CRC-16/CCITT-FALSE
// (low byte first) - at 921600 8N1 on one end of a pseudo serial port pair (socat). It answers
// version and nop, runs a BLE scanner that reports its DP-01 displays, opens and closes BLE
// connections to them and carries their frames, and answers the ZigBee network requests
// (start, info, neighbours, energy scan) from a fixed small network. Plain: no timing, radio or
// pairing model.
using System.IO.Ports;
using System.Text;

namespace Mb03StandIn;

public sealed partial class Mb03Modem : IDisposable
{
    private const byte End = 0xC0, Esc = 0xDB, EscEnd = 0xDC, EscEsc = 0xDD;
    private const byte Request = 0, Response = 1, Indicator = 2;
    private const byte Ble = 2;

    private readonly SerialPort _port;
    private readonly object _writeLock = new();
    private readonly List<Dp01Display> _displays = new();
    private readonly Dictionary<byte, Dp01Display> _connections = new();
    private readonly CancellationTokenSource _stop = new();
    private Timer _scanner;
    private byte _nextDescriptor;

    public Mb03Modem(string portName)
    {
        _port = new SerialPort(portName, 921600, Parity.None, 8, StopBits.One) { ReadTimeout = 200 };
    }

    public IReadOnlyList<Dp01Display> Displays => _displays;

    public bool IsScanning => _scanner != null;

    /// <summary>Frames the modem took, by command code, for a caller to read what it was asked.</summary>
    public List<byte> ReceivedCommands { get; } = new();

    /// <summary>
    /// The protocol revision the modem reports (0x39). From revision 3 on, as part 034 speaks it,
    /// the opened-link info carries the address type (16 bytes, not 15), frames to a node carry a
    /// channel byte, and a display sends no session-opened message of its own.
    /// </summary>
    public ushort ProtocolRevision { get; set; } = 2;

    /// <summary>When set, a passkey request (0x35) is sent after a BLE open, and only this PIN opens the link.</summary>
    public uint? RequiredPasskey { get; set; }

    public void Add(Dp01Display display) => _displays.Add(display);

    public void Start()
    {
        _port.Open();
        new Thread(ReadLoop) { IsBackground = true, Name = "MB03 stand-in" }.Start();
    }

    public void Dispose()
    {
        _stop.Cancel();
        _scanner?.Dispose();
        // A scanner report already under way writes under this lock; it sees the port closed.
        lock (_writeLock) _port.Close();
    }

    private void ReadLoop()
    {
        var frame = new List<byte>();
        var inFrame = false;
        var escaped = false;
        var buffer = new byte[1024];
        while (!_stop.IsCancellationRequested)
        {
            int count;
            try
            {
                count = _port.Read(buffer, 0, buffer.Length);
            }
            catch (TimeoutException)
            {
                continue;
            }
            catch (Exception) when (_stop.IsCancellationRequested || !_port.IsOpen)
            {
                return;
            }

            for (var i = 0; i < count; i++)
            {
                var b = buffer[i];
                if (b == End)
                {
                    if (inFrame && frame.Count > 0) Accept(frame.ToArray());
                    frame.Clear();
                    inFrame = true;
                    escaped = false;
                }
                else if (!inFrame) continue;
                else if (escaped)
                {
                    frame.Add(b == EscEnd ? End : b == EscEsc ? Esc : b);
                    escaped = false;
                }
                else if (b == Esc) escaped = true;
                else frame.Add(b);
            }
        }
    }

    private void Accept(byte[] frame)
    {
        if (frame.Length < 7) return;
        var length = frame[3] | frame[4] << 8;
        if (frame.Length != 7 + length) return;
        var crc = Crc16.Compute(frame.AsSpan(0, frame.Length - 2));
        if (frame[^2] != (byte)crc || frame[^1] != (byte)(crc >> 8)) return;
        var command = frame[0];
        var wireless = (byte)((frame[1] >> 5) & 3);
        var data = frame.AsSpan(5, length).ToArray();
        lock (ReceivedCommands) ReceivedCommands.Add(command);
        try
        {
            Handle(command, wireless, data);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"MB03 stand-in: command 0x{command:X2}: {ex.Message}");
        }
    }

    private void Handle(byte command, byte wireless, byte[] data)
    {
        switch (command)
        {
            case 0x02: // nop
                Send(command, Response, 0, wireless, []);
                break;
            case 0x03: // version: error code 0, hardware revision 1, then zeros
                var version = new byte[34];
                version[2] = 1;
                Send(command, Response, 2, wireless, version);
                break;
            case 0x39: // protocol revision
                Send(command, Response, 0, wireless, [(byte)ProtocolRevision, (byte)(ProtocolRevision >> 8)]);
                break;
            case 0x30: // scanner start
                Send(command, Response, 0, Ble, Status(0));
                _scanner ??= new Timer(_ => Report(), null, 0, 200);
                break;
            case 0x31: // scanner stop
                _scanner?.Dispose();
                _scanner = null;
                Send(command, Response, 0, Ble, Status(0));
                break;
            case 0x33: // BLE connection open: address (6), address type, PHY
                OpenBle(data);
                break;
            case 0x35: // passkey for a pending link: descriptor, passkey (4, LE)
                ConfirmPasskey(data);
                break;
            case 0x23: // frame to a remote node: descriptor, bytes
                SendToDisplay(data);
                break;
            case 0x29: // BLE connection close: descriptor
                CloseBle(data[0]);
                break;
            default:
                if (!HandleZigBee(command, wireless, data)) Send(command, Response, 0, wireless, Status(0x21));
                break;
        }
    }

    private void Report()
    {
        foreach (var display in _displays.ToArray())
        {
            var name = Encoding.ASCII.GetBytes(display.AdvertisedName);
            var adv = new List<byte> { 2, 0x01, 0x06, (byte)(name.Length + 1), 0x09 };
            adv.AddRange(name);
            var report = new List<byte>(display.Address) { 0, 1, 0xC4, (byte)adv.Count };
            report.AddRange(adv);
            Send(0x32, Indicator, 0, Ble, report.ToArray());
        }
    }

    private Dp01Display _pendingPasskey;

    private void OpenBle(byte[] data)
    {
        var display = _displays.FirstOrDefault(d => d.Address.AsSpan().SequenceEqual(data.AsSpan(0, 6)));
        Send(0x33, Response, 0, Ble, Status(display == null ? (ushort)3 : (ushort)0));
        if (display == null) return;
        if (RequiredPasskey.HasValue)
        {
            _pendingPasskey = display;
            var request = new byte[8];
            request[0] = _nextDescriptor;
            display.Address.CopyTo(request, 1);
            Send(0x35, Request, 0, Ble, request);
            return;
        }
        Opened(display);
    }

    private void ConfirmPasskey(byte[] data)
    {
        var display = _pendingPasskey;
        _pendingPasskey = null;
        var passkey = BitConverter.ToUInt32(data, 1);
        var ok = display != null && passkey == RequiredPasskey;
        Send(0x35, Response, 0, Ble, Status(0));
        Send(0x34, Indicator, 0, Ble, [data[0], (byte)(ok ? 0 : 1)]);
        if (ok) Opened(display);
        else if (display != null) Send(0x2A, Indicator, 0, Ble, [data[0], 0x05, 0x00, (byte)_connections.Count]);
    }

    private void Opened(Dp01Display display)
    {
        byte descriptor;
        lock (_connections)
        {
            descriptor = _nextDescriptor++;
            _connections[descriptor] = display;
        }
        if (ProtocolRevision >= 3)
        {
            // handle, address (6), address type, link handle, MTU 500, channel 2 (transparent), idle timeout 20 s
            var info3 = new byte[16];
            info3[0] = descriptor;
            display.Address.CopyTo(info3, 1);
            info3[9] = 0xF4;
            info3[10] = 0x01;
            info3[11] = 2;
            info3[12] = 20;
            Send(0x2D, Indicator, 0, Ble, info3);
            return;
        }
        var info = new byte[15];
        info[0] = descriptor;
        display.Address.CopyTo(info, 1);
        info[8] = 0xF4;  // max frame size 500, low byte
        info[9] = 0x01;  // its high byte
        info[10] = 1;    // channel type 1 (DP-01)
        info[11] = 20;   // idle timeout, seconds
        Send(0x2D, Indicator, 0, Ble, info);
        FromDisplay(descriptor, Dp01Display.SessionOpened);
    }

    private void SendToDisplay(byte[] data)
    {
        Dp01Display display;
        lock (_connections) _connections.TryGetValue(data[0], out display);
        Send(0x23, Response, 0, Ble, Status(display == null ? (ushort)3 : (ushort)0));
        if (display == null) return;
        Send(0x24, Indicator, 0, Ble, [0, 0, data[0]]);
        var answer = display.Answer(data[(ProtocolRevision >= 3 ? 2 : 1)..]);
        if (answer != null) FromDisplay(data[0], answer);
    }

    private void FromDisplay(byte descriptor, byte[] bytes)
    {
        var payload = new byte[bytes.Length + 2];
        payload[0] = descriptor;
        payload[1] = 1; // channel: DP-01
        bytes.CopyTo(payload, 2);
        Send(0x25, Indicator, 0, Ble, payload);
    }

    private void CloseBle(byte descriptor)
    {
        bool removed;
        lock (_connections) removed = _connections.Remove(descriptor);
        Send(0x29, Response, 0, Ble, Status(removed ? (ushort)0 : (ushort)3));
        // Reason 0x16: closed by the local host.
        if (removed) Send(0x2A, Indicator, 0, Ble, [descriptor, 0x16, 0x00, (byte)_connections.Count]);
    }

    private static byte[] Status(ushort status) => [(byte)status, (byte)(status >> 8)];

    private void Send(byte command, byte type, byte version, byte wireless, byte[] data)
    {
        var frame = new byte[7 + data.Length];
        frame[0] = command;
        var flags = type | version << 2 | wireless << 5;
        frame[1] = (byte)flags;
        frame[2] = (byte)(flags >> 8);
        frame[3] = (byte)data.Length;
        frame[4] = (byte)(data.Length >> 8);
        data.CopyTo(frame, 5);
        var crc = Crc16.Compute(frame.AsSpan(0, frame.Length - 2));
        frame[^2] = (byte)crc;
        frame[^1] = (byte)(crc >> 8);

        var slip = new List<byte>(frame.Length + 8) { End };
        foreach (var b in frame)
        {
            if (b == End) slip.AddRange([Esc, EscEnd]);
            else if (b == Esc) slip.AddRange([Esc, EscEsc]);
            else slip.Add(b);
        }
        slip.Add(End);
        lock (_writeLock)
        {
            if (_port.IsOpen) _port.Write(slip.ToArray(), 0, slip.Count);
        }
    }
}
