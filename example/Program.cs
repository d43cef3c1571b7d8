// Example: one short subcommand per library area, each calling the product's real classes.
// Usage: dotnet run --project example -- <subcommand> [args]
namespace Example;

public static class Program
{
    public static int Main(string[] args)
    {
        var name = args.Length > 0 ? args[0] : "";
        var rest = args.Skip(1).ToArray();
        switch (name)
        {
            case "hope": return HopeCommand.Run(rest);
            case "meter": return MeterCommand.Run(rest);
            case "space": return SpaceCommand.Run(rest);
            case "commands": return CommandsCommand.Run(rest);
            default:
                Console.Error.WriteLine("subcommands: hope <serial> | meter <host:port> [password] | space [file.sqlite] | commands [store.db]");
                return 1;
        }
    }
}
