// Stand-in for a SPODES electricity meter (a device): serves DLMS/COSEM over HDLC on 127.0.0.1.
// Usage: dotnet run --project stubs/MeterStandIn -- [--port N]   (N = 0 picks a free port)
namespace MeterStandIn;

public static class Program
{
    public static async Task Main(string[] args)
    {
        int port = 4059;
        int i = Array.IndexOf(args, "--port");
        if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
        await using var server = new MeterServer(new Meter(), port).Start();
        Console.WriteLine($"Meter stand-in listening on 127.0.0.1:{server.Port} (serial number {server.Meter.SerialNumber}); Ctrl+C to stop");
        var done = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.TrySetResult(); };
        AppDomain.CurrentDomain.ProcessExit += (_, _) => done.TrySetResult();
        await done.Task;
    }
}
