/*
 * Gives each test its own end-to-end link: a MeterServer on a free port, a loopback socket
 * connected to it, and a SpodesDriver over TcpConnection and SpodesProtocol on that socket.
 * OpenAsync builds the pieces in order, each wrapping the one before, and by default opens a
 * session. DisposeAsync takes them down again.
 */
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using MeterStandIn;
using Valnevia.Hawk;
using Valnevia.Hawk.Connections.TcpIp;
using Valnevia.Hawk.Drivers.Spodes;
using Valnevia.Hawk.Protocols.Spodes;

namespace Hawk.Tests;

/// <summary>A meter stand-in on a free port and a SpodesDriver connected to it over TcpConnection.</summary>
internal sealed class Link : IAsyncDisposable
{
    public static readonly RouteSettings Route = new(1, TimeSpan.FromSeconds(3), TimeSpan.FromMilliseconds(300));

    /// <summary>
    /// Runs before any Link member is used. The provider lets Encoding resolve legacy code pages,
    /// which .NET does not offer by default, for the code under test.
    /// </summary>
    static Link() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

    private Link(MeterServer server, Socket socket, TcpConnection connection, SpodesProtocol protocol, SpodesDriver driver)
    {
        Server = server;
        Socket = socket;
        Connection = connection;
        Protocol = protocol;
        Driver = driver;
    }

    public MeterServer Server { get; }
    public Meter Meter => Server.Meter;
    public Socket Socket { get; }
    public TcpConnection Connection { get; }
    public SpodesProtocol Protocol { get; }
    public SpodesDriver Driver { get; }

    /// <summary>Cancels after 20 s so no exchange can hang a test.</summary>
    public static CancellationToken Timeout(int seconds = 20) => new CancellationTokenSource(TimeSpan.FromSeconds(seconds)).Token;

    public static SpodesSettings Configurator => SpodesSettings.ForConfigurator("87654321", AddressSize.Four);

    public static async Task<Link> OpenAsync(SpodesSettings? settings = null, bool openSession = true)
    {
        var server = new MeterServer(new Meter()).Start();
        var socket = new Socket(SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
        // The connect is bounded by a 20 s token, so a server that never accepts fails the test
        // instead of hanging it.
        await socket.ConnectAsync("127.0.0.1", server.Port, Timeout());
        var connection = new TcpConnection("meter", socket, Route, NullLogger<TcpConnection>.Instance);
        var protocol = new SpodesProtocol("meter", settings ?? Configurator, NullLogger.Instance);
        var driver = new SpodesDriver("meter", new ConnectedRoute(connection, protocol), NullLogger<SpodesDriver>.Instance);
        var link = new Link(server, socket, connection, protocol, driver);
        if (openSession)
        {
            // A failed open surfaces as an assert inside OpenAsync, before any test code runs.
            Assert.Equal(CommunicationResult.Success, (await driver.OpenSessionAsync(Timeout())).CommResult);
        }
        return link;
    }

    public async ValueTask DisposeAsync()
    {
        // Disposes in the reverse of construction order, so the client side closes before the
        // server it talks to.
        await Driver.DisposeAsync();
        await Connection.DisposeAsync();
        Socket.Dispose();
        await Server.DisposeAsync();
    }
}
