using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Channels;
using Microsoft.Extensions.Logging.Abstractions;
using MeterStandIn;
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.Modem;
using Valnevia.Hawk.Connections.Modem.Models;
using Valnevia.Hawk.Connections.SerialPort;
using Valnevia.Hawk.Connections.TcpIp;
using Valnevia.Hawk.Drivers.Spodes;
using Valnevia.Hawk.Protocols.Spodes;

namespace Hawk.Tests;

/// <summary>A pseudo serial port pair made by socat (installed by .ci/run).</summary>
internal sealed class PtyPair : IDisposable
{
    /// <summary>
    /// The socat process keeps both ptys alive until Dispose kills it.
    /// </summary>
    private readonly Process _socat;

    public PtyPair()
    {
        var dir = Directory.CreateTempSubdirectory("hawk-pty").FullName;
        A = Path.Combine(dir, "a");
        B = Path.Combine(dir, "b");
        // Each pty end is published as a symlink in a fresh temp directory. Raw mode with echo off
        // passes bytes unchanged in both directions.
        _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}") { UseShellExecute = false })!;
        // socat creates the links asynchronously, so the constructor polls every 50 ms for up to
        // five seconds before giving up.
        var until = DateTime.UtcNow.AddSeconds(5);
        while (!File.Exists(A) || !File.Exists(B))
        {
            if (DateTime.UtcNow > until) throw new TimeoutException("socat did not create the pty pair");
            Thread.Sleep(50);
        }
    }

    public string A { get; }
    public string B { get; }

    public void Dispose()
    {
        if (!_socat.HasExited) _socat.Kill();
        // Waits at most two seconds after the kill, then releases the process handle either way.
        _socat.WaitForExit(2000);
        _socat.Dispose();
    }
}

/// <summary>A serial stream whose modem control lines read as off.</summary>
internal sealed class WithoutModemLines(SerialStream stream) : ISerialStream
{
    /// <summary>
    /// Every member forwards to the wrapped stream except the two modem line flags.
    /// </summary>
    public void ApplyOptions(SerialPortOptions options) => stream.ApplyOptions(options);
    public ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken) => stream.ReadAsync(buffer, cancellationToken);
    public ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellation) => stream.WriteAsync(buffer, cancellation);
    public bool IsOpen => stream.IsOpen;
    public bool IsDsrOn => false;
    public bool IsDtrEnable => false;
}

public sealed class ConnectionTests
{
    /// <summary>
    /// Framing predicate for four-byte messages. The reply counts as complete once at least four
    /// bytes have arrived, and the received bytes are passed on unchanged as the reply.
    /// </summary>
    private static bool Four(ReadOnlyMemory<byte> received, out ReadOnlyMemory<byte> reply)
    {
        reply = received;
        return received.Length >= 4;
    }

    [Fact]
    public async Task TcpConnectionSendsReceivesAndRetriesOnTimeout()
    {
        var ct = Link.Timeout();
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var peer = Task.Run(async () =>
        {
            using var s = await listener.AcceptSocketAsync(ct);
            var buf = new byte[16];
            await s.ReceiveAsync(buf, ct); // the first request goes unanswered
            await s.ReceiveAsync(buf, ct); // the retry is answered
            await s.SendAsync("pong"u8.ToArray(), ct);
            await s.ReceiveAsync(buf, ct);
            await s.SendAsync("done"u8.ToArray(), ct);
        }, ct);
        using var socket = new Socket(SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
        await socket.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, ct);
        await using var connection = new TcpConnection("peer", socket, new RouteSettings(1, TimeSpan.FromMilliseconds(300), TimeSpan.Zero), NullLogger<TcpConnection>.Instance);
        var buffer = new byte[16];

        // The peer stays silent on the first ping, so this succeeds only if the connection resends
        // after the first attempt times out and then takes pong as the reply.
        var sr = await connection.SendAndReceiveAsync("ping", "ping"u8.ToArray(), buffer, Four, ct);
        Assert.Equal(ConnectionResult.Success, sr.Result);
        Assert.Equal("pong", Encoding.ASCII.GetString(sr.Reply.Span));
        // A send and a separate receive work on the same connection, and the peer answers with
        // done.
        Assert.Equal(ConnectionResult.Success, (await connection.SendAsync("more", "more"u8.ToArray(), ct)).Result);
        var rr = await connection.ReceiveAsync("more", buffer, Four, ct);
        Assert.Equal("done", Encoding.ASCII.GetString(rr.Reply.Span));
        // Awaiting the peer rethrows any failure on its side, such as a cancelled receive.
        await peer;
        listener.Stop();
    }

    private static async Task<string> ReadSerialOverAsync(IConnection connection)
    {
        // The protocol and driver are built fresh on the given connection, so this helper serves
        // serial and modem links alike.
        var protocol = new SpodesProtocol("serial", Link.Configurator, NullLogger.Instance);
        await using var driver = new SpodesDriver("serial", new ConnectedRoute(connection, protocol), NullLogger<SpodesDriver>.Instance);
        // Opening, reading and closing are each asserted, so any failing step fails the calling
        // test.
        Assert.Equal(CommunicationResult.Success, (await driver.OpenSessionAsync(Link.Timeout())).CommResult);
        var serial = await driver.ReadSerialNumberAsync(Link.Timeout());
        Assert.Equal(CommunicationResult.Success, await driver.CloseSessionAsync(Link.Timeout()));
        return serial.SerialNumber;
    }

    /// <summary>Meter stand-in on one end of a pty pair, a SerialStream open on the other.</summary>
    private static async Task WithSerialMeterAsync(bool modem, Func<Meter, SerialStream, Task> test)
    {
        using var pty = new PtyPair();
        var meter = new Meter();
        // The 40-second token bounds the meter server even if the test hangs.
        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(40));
        var meterPort = new SerialPort(pty.B, 9600);
        meterPort.Open();
        var serve = Task.Run(() => MeterServer.ServeAsync(meter, meterPort.BaseStream, modem, stop.Token));
        // The test's stream on the A end is disposed before the meter is stopped.
        using (var stream = new SerialStream(new SerialPort(), NullLogger<SerialStream>.Instance))
        {
            Assert.True(stream.Open(pty.A, new SerialPortOptions(BaudRate: 9600)));
            await test(meter, stream);
        }
        stop.Cancel();
        meterPort.Dispose();
        // WhenAny waits up to two seconds for the server to end, without rethrowing whatever it
        // ended with.
        await Task.WhenAny(serve, Task.Delay(2000));
    }

    [Fact]
    public Task DriverWorksOverSerialPortConnection() => WithSerialMeterAsync(false, async (meter, stream) =>
    {
        await using var connection = new SerialPortConnection("serial", stream, Link.Route, NullLogger<SerialPortConnection>.Instance);
        Assert.Equal(meter.SerialNumber, await ReadSerialOverAsync(connection));
    });

    [Fact]
    public async Task SerialStreamKeepsWhatDoesNotFitTheBufferForTheNextRead()
    {
        using var pty = new PtyPair();
        using var peer = new SerialPort(pty.B, 9600);
        peer.Open();
        using var stream = new SerialStream(new SerialPort(), NullLogger<SerialStream>.Instance);
        Assert.True(stream.Open(pty.A, new SerialPortOptions(BaudRate: 9600)));
        peer.Write("0123456789");
        await Task.Delay(300); // the ten bytes are queued as one chunk
        // A four-byte buffer takes 0123, then 4567, then the last two bytes. The leftover is held
        // by the stream between calls, and ReadAsync and ReadAsync1 draw from the same leftover.
        var buffer = new byte[4];
        var ct = Link.Timeout(5);
        Assert.Equal("0123", Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer, ct)));
        Assert.Equal("4567", Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync1(buffer, ct)));
        Assert.Equal("89", Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer, ct)));
    }

    [Fact]
    public Task ModemDialsCarriesDataAndHangsUp() => WithSerialMeterAsync(true, async (meter, stream) =>
    {
        var settings = new ModemSettings(null, null, TimeSpan.FromSeconds(5));
        await using var modem = new ModemConnection("modem", stream, Link.Route, settings, "5551234", NullLoggerFactory.Instance);
        // A pty has no modem control lines (reading DTR fails with ENOTTY): the dialler gets the same
        // stream with DTR/DSR reported off, as on a modem cable without them.
        var driverType = typeof(ModemConnection).Assembly.GetType("Valnevia.Hawk.Connections.Modem.ModemDriver")!;
        var dialler = Activator.CreateInstance(driverType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            ["modem", new WithoutModemLines(stream), settings, NullLogger.Instance], null);
        // The swap must happen before ConnectAsync, so that dialling already goes through the
        // wrapper.
        typeof(ModemConnection).GetField("_driver", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(modem, dialler);
        Assert.Equal(ConnectionResult.Ok, await modem.ConnectAsync(Link.Timeout()));
        Assert.Equal(meter.SerialNumber, await ReadSerialOverAsync(modem));
        Assert.Equal(ConnectionResult.Ok, await modem.DisconnectAsync(Link.Timeout()));
    });

    /// <summary>A modem that answers each AT command with OK, and a dial with CONNECT in two reads.</summary>
    private sealed class SplitReplyModem : ISerialStream
    {
        /// <summary>
        /// Queued replies, each handed out by one read.
        /// </summary>
        private readonly Channel<byte[]> _replies = Channel.CreateUnbounded<byte[]>();
        public void ApplyOptions(SerialPortOptions options) { }
        /// <summary>
        /// Each read waits for the next queued part and returns it whole, so the caller's buffer
        /// must be at least as long as the part.
        /// </summary>
        public async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken)
        {
            var part = await _replies.Reader.ReadAsync(cancellationToken);
            part.CopyTo(buffer);
            return part.Length;
        }
        public ValueTask<int> WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellation)
        {
            var command = Encoding.ASCII.GetString(buffer.Span);
            // ATD is checked before AT because a dial command also starts with AT. CONNECT and its
            // speed arrive as two separate parts, and writes that are not AT commands get no
            // reply.
            string[] parts = command.StartsWith("ATD") ? ["\r\nCONNECT", " 9600\r\n"] : command.StartsWith("AT") ? ["\r\nOK\r\n"] : [];
            foreach (var part in parts) _replies.Writer.TryWrite(Encoding.ASCII.GetBytes(part));
            return ValueTask.FromResult(buffer.Length);
        }
        public bool IsOpen => true;
        public bool IsDsrOn => false;
        public bool IsDtrEnable => false;
    }

    [Fact]
    public async Task ModemTakesAConnectReplyThatArrivesInParts()
    {
        var driverType = typeof(ModemConnection).Assembly.GetType("Valnevia.Hawk.Connections.Modem.ModemDriver")!;
        var dialler = Activator.CreateInstance(driverType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            ["modem", new SplitReplyModem(), new ModemSettings(null, null, TimeSpan.FromSeconds(5)), NullLogger.Instance], null);
        // OpenCallAsync is non-public, so it is invoked by reflection with the number and a token.
        // It must report Ok even though CONNECT arrives in two reads.
        var dial = (Task<ConnectionResult>)driverType.GetMethod("OpenCallAsync", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(dialler, ["5551234", Link.Timeout()])!;
        Assert.Equal(ConnectionResult.Ok, await dial);
    }
}
