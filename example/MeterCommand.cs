// meter <host:port> [password]: opens a SPODES session with a meter over TCP (reader level) and
// prints its serial number and time. Try it with the meter stand-in: dotnet run --project stubs/MeterStandIn
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.TcpIp;
using Valnevia.Hawk.Drivers.Spodes;
using Valnevia.Hawk.Protocols.Spodes;

namespace Example;

public static class MeterCommand
{
    public static int Run(string[] args)
    {
        if (args.Length < 1 || !args[0].Contains(':'))
        {
            Console.Error.WriteLine("usage: meter <host:port> [password]");
            return 1;
        }
        // Registers the code-page encodings that .NET does not provide by default.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var host = args[0][..args[0].LastIndexOf(':')];
        var port = int.Parse(args[0][(args[0].LastIndexOf(':') + 1)..]);
        var password = args.Length > 1 ? args[1] : "12345678";
        return RunAsync(host, port, password).GetAwaiter().GetResult();
    }

    private static async Task<int> RunAsync(string host, int port, string password)
    {
        // One 30-second token covers connecting, opening the session and every read; when it runs
        // out, the pending await is cancelled.
        using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        using var socket = new Socket(SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
        await socket.ConnectAsync(host, port, cancel.Token);
        var route = new RouteSettings(2, TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(500));
        await using var connection = new TcpConnection($"{host}:{port}", socket, route, NullLogger<TcpConnection>.Instance);
        var protocol = new SpodesProtocol($"{host}:{port}", SpodesSettings.ForReader(password, AddressSize.Four), NullLogger.Instance);
        // The await using declarations dispose the driver first, then the connection, then the
        // socket.
        await using var driver = new SpodesDriver($"meter {host}:{port}", new ConnectedRoute(connection, protocol), NullLogger<SpodesDriver>.Instance);

        var session = await driver.OpenSessionAsync(cancel.Token);
        Console.WriteLine($"session: {session.CommResult}");
        // Exit codes are 1 for bad usage, 2 when the session does not open, 3 when either read
        // fails and 0 otherwise; the close result is printed but does not change the code.
        if (session.CommResult != CommunicationResult.Success) return 2;
        var serial = await driver.ReadSerialNumberAsync(cancel.Token);
        Console.WriteLine($"serial number: {serial.SerialNumber} ({serial.CommResult})");
        var time = await driver.ReadTimeAsync(DeviceId.Self, cancel.Token);
        Console.WriteLine($"time: {time.Time:yyyy-MM-dd HH:mm:ss zzz} ({time.CommResult})");
        Console.WriteLine($"close: {await driver.CloseSessionAsync(cancel.Token)}");
        return serial.CommResult == CommunicationResult.Success && time.CommResult == CommunicationResult.Success ? 0 : 3;
    }
}
