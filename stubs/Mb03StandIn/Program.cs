// Runs the MB03 modem stand-in by hand: Mb03StandIn <serial port> [display name]
// e.g. with `socat -d -d pty,raw,echo=0,link=/tmp/mb03 pty,raw,echo=0,link=/tmp/app` running,
// `dotnet Mb03StandIn.dll /tmp/mb03` serves one DP-01 at 11:22:33:44:55:66 named NPO-DP01.
using Mb03StandIn;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: Mb03StandIn <serial port> [display name]");
    return 2;
}
using var modem = new Mb03Modem(args[0]);
modem.Add(new Dp01Display([0x66, 0x55, 0x44, 0x33, 0x22, 0x11], args.Length > 1 ? args[1] : "NPO-DP01"));
modem.Start();
Console.WriteLine($"MB03 stand-in on {args[0]}; Ctrl+C stops it");
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
stop.Wait();
return 0;
