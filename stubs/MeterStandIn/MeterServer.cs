// Stand-in for a SPODES electricity meter (a device): transports. TCP on 127.0.0.1 (port 0 picks
// a free port) or any stream (a serial port), optionally behind a Hayes modem dialogue.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Gurux.DLMS.Internal;

namespace MeterStandIn;

/// <summary>
/// Listens on the loopback address and runs ServeAsync for each TCP client. ServeAsync gathers
/// bytes, cuts out complete HDLC frames between 0x7E flags, hands them to a MeterSession and writes
/// back its replies. With modem set, AT command lines are handled first, until ATD brings the link
/// online.
/// </summary>
public sealed class MeterServer : IAsyncDisposable
{
    private readonly TcpListener _listener;
    private readonly CancellationTokenSource _stop = new();
    private Task _accept = Task.CompletedTask;

    public MeterServer(Meter meter, int port = 0)
    {
        Meter = meter;
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public Meter Meter { get; }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public MeterServer Start()
    {
        _listener.Start();
        _accept = AcceptAsync(_stop.Token);
        return this;
    }

    private async Task AcceptAsync(CancellationToken ct)
    {
        try
        {
            while (!ct.IsCancellationRequested)
            {
                var client = await _listener.AcceptTcpClientAsync(ct).ConfigureAwait(false);
                _ = Task.Run(async () =>
                {
                    using (client)
                    {
                        await ServeAsync(Meter, client.GetStream(), false, ct).ConfigureAwait(false);
                    }
                }, ct);
            }
        }
        catch (OperationCanceledException) { }
        catch (ObjectDisposedException) { }
    }

    /// <summary>Serves one link on a stream until it closes or the token is cancelled.</summary>
    public static async Task ServeAsync(Meter meter, Stream stream, bool modem, CancellationToken ct)
    {
        var session = new MeterSession(meter);
        var buffer = new List<byte>();
        var chunk = new byte[1024];
        bool online = !modem;
        try
        {
            while (!ct.IsCancellationRequested)
            {
                int n = await stream.ReadAsync(chunk, ct).ConfigureAwait(false);
                if (n == 0) return;
                buffer.AddRange(chunk.AsSpan(0, n).ToArray());
                // The escape is taken as any three trailing '+' bytes, with no guard time of
                // silence around them, unlike a Hayes modem, which needs that pause.
                if (!online || (modem && IsEscape(buffer)))
                {
                    online = await ModemCommandsAsync(stream, buffer, online, ct).ConfigureAwait(false);
                    continue;
                }
                while (true)
                {
                    int start = buffer.IndexOf(0x7E);
                    if (start < 0) { buffer.Clear(); break; }
                    if (start > 0) buffer.RemoveRange(0, start);
                    var span = buffer.ToArray();
                    int length = GXCommon.GetFrameLength(span);
                    if (length == 0)
                    {
                        // A closing flag followed by the next opening flag: drop the first.
                        if (span.Length >= 2 && span[1] == 0x7E) { buffer.RemoveAt(0); continue; }
                        break;
                    }
                    if (span.Length < length + 2) break;
                    buffer.RemoveRange(0, length + 2);
                    foreach (var reply in session.Handle(span[..(length + 2)]))
                    {
                        await stream.WriteAsync(reply, ct).ConfigureAwait(false);
                    }
                    await stream.FlushAsync(ct).ConfigureAwait(false);
                }
            }
        }
        catch (OperationCanceledException) { }
        catch (IOException) { }
    }

    private static bool IsEscape(List<byte> buffer) => buffer.Count >= 3 && buffer.Skip(buffer.Count - 3).All(b => b == (byte)'+');

    /// <summary>Hayes command state: AT... answers OK, ATD... answers CONNECT and goes online, +++ comes back, ATH hangs up.</summary>
    private static async Task<bool> ModemCommandsAsync(Stream stream, List<byte> buffer, bool online, CancellationToken ct)
    {
        async Task Say(string text)
        {
            await stream.WriteAsync(Encoding.ASCII.GetBytes($"\r\n{text}\r\n"), ct).ConfigureAwait(false);
            await stream.FlushAsync(ct).ConfigureAwait(false);
        }

        if (online)
        {
            buffer.Clear();
            await Say("OK");
            return false;
        }
        while (true)
        {
            int end = buffer.IndexOf((byte)'\r');
            if (end < 0) return false;
            string line = Encoding.ASCII.GetString(buffer.Take(end).ToArray()).Trim().ToUpperInvariant();
            buffer.RemoveRange(0, end + 1);
            if (line.StartsWith("ATD"))
            {
                await Say("CONNECT 9600");
                buffer.Clear();
                return true;
            }
            if (line.StartsWith("AT")) await Say("OK");
        }
    }

    public async ValueTask DisposeAsync()
    {
        _stop.Cancel();
        _listener.Stop();
        try { await _accept.ConfigureAwait(false); } catch { }
        _stop.Dispose();
    }
}
