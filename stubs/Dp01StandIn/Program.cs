// Runs the DP-01 stand-in on one end of a serial line until Enter is pressed, e.g.
//   socat pty,raw,echo=0,link=/tmp/dp-app pty,raw,echo=0,link=/tmp/dp-dev &
//   dotnet run --project stubs/Dp01StandIn -- /tmp/dp-dev
using System;

namespace Dp01StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Dp01StandIn <serial port>");
                return 2;
            }
            using (new Dp01Display(args[0]))
            {
                Console.WriteLine($"DP-01 stand-in on {args[0]}; Enter stops it");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
