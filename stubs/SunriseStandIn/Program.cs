// Stand-in for the Sunrise server (a server that commands meters; not in the tree, not rebuilt).
// usage: SunriseStandIn <host> <port> <space file> [--dictionary-version N] [channel name ...]
// Serves DASClient's calls on <host>:<port> (port 0: any free port) over the address space kept in
// <space file> (013's SQLite storage, created when missing) with the shipped dictionary; each
// channel name not yet in the space is added as a TCP/IP channel. --dictionary-version gives the
// served dictionary another version. Prints the port it listens on once it serves, then runs until stopped (Ctrl+C).
using SunriseStandIn;

// The configurator's command documents are windows-1251.
System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
// The values the meters start from (the file VALNEVIA_METER_VALUES names), as in the sandbox stand-in.
DlmsCosemAnswers.Load();

if (args.Length < 3 || !int.TryParse(args[1], out var port))
{
    Console.Error.WriteLine("usage: SunriseStandIn <host> <port> <space file> [--dictionary-version N] [channel name ...]");
    return 2;
}

int? version = null;
var channels = new List<string>();
for (var i = 3; i < args.Length; i++)
{
    if (args[i] == "--dictionary-version" && i + 1 < args.Length)
        version = int.Parse(args[++i]);
    else
        channels.Add(args[i]);
}

var server = new SunriseServer(args[0], port, args[2], channels, version);
Console.WriteLine(server.Port);
Console.Out.Flush();
Thread.Sleep(Timeout.Infinite);
return 0;
