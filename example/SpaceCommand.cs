/*
 * Objects are added only when the storage file has no roots yet, so running again with the same
 * file goes straight to printing. The tree is printed from a second AddressSpace built over the
 * same file, and Print follows only alive Contains links downward.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Dictionary;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Example;

// space [file.sqlite]: builds the shipped dictionary into a SQLite file, creates an address space
// in a SQLite storage (LiteStorage), adds a few objects, then reopens the file and prints the tree.
public static class SpaceCommand
{
    public static int Run(string[] args)
    {
        // A given path is reused between runs, while the dictionary always goes to a fresh temp
        // file.
        var spaceFile = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), $"space-{Guid.NewGuid():N}.sqlite");
        var dictionaryFile = Path.Combine(Path.GetTempPath(), $"dictionary-{Guid.NewGuid():N}.db");
        using (var connection = new SqliteConnection($"Data Source={dictionaryFile};Pooling=False"))
        {
            connection.Open();
            using var script = connection.CreateCommand();
            script.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql"));
            script.ExecuteNonQuery();
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(dictionaryFile)));
        dictionary.Load();
        Console.WriteLine($"dictionary: {dictionary.Objects.Count()} object definitions, {dictionary.Tags.Count} tags");

        var space = new AddressSpace(new LiteStorage(spaceFile, NullLogger.Instance), dictionary, NullLogger<AddressSpace>.Instance);
        if (space.Roots.Count == 0)
        {
            IObjectDefinition Def(ObjectConsts id) => dictionary.GetObjectByID((int)id);
            var physic = space.AddObject(null, Def(ObjectConsts.PhysicRoot));
            var substation = space.AddObject(physic, Def(ObjectConsts.Group));
            // The inner AddObject makes the communication root with no parent, and the TCP channel
            // is added beneath it.
            var channel = space.AddObject(space.AddObject(null, Def(ObjectConsts.CommunicationRoot)), Def(ObjectConsts.ConnectDirectTcpIp));
            space.Rename(space, (physic, "Physical"), (substation, "Substation 1"), (channel, "TCP 10.0.0.5"));
            for (int i = 1; i <= 2; i++)
            {
                var meter = space.AddObject(substation, Def(ObjectConsts.SpodesDevice));
                var agent = space.AddObject(channel, Def(ObjectConsts.SpodesDeviceAgent));
                space.Rename(space, (meter, $"Meter {i}"), (agent, $"Agent {i}"));
                // Serials are 01100000 followed by i padded to six digits: i = 1 gives
                // 01100000000001.
                space.UpdateProperty(space, meter[PropertyType.SerialNumber], $"01100000{i:D6}", Quality.Good, DateTimeOffset.Now);
                // Each agent is linked to its meter with 1d and a validity from now until
                // DateTimeOffset.MaxValue.
                space.Link((agent, meter, 1d, DateTimeOffset.UtcNow, DateTimeOffset.MaxValue));
            }
            // Waits up to 10 s for the queued property updates before the file is reopened; the
            // Wait result is not checked.
            space.IsPropertyQueueEmpty.Wait(TimeSpan.FromSeconds(10));
        }

        var reopened = new AddressSpace(new LiteStorage(spaceFile, NullLogger.Instance), dictionary, NullLogger<AddressSpace>.Instance);
        Console.WriteLine($"space: {spaceFile}");
        foreach (var root in reopened.Roots)
        {
            Print(root, 0);
        }
        return 0;
    }

    private static void Print(SpaceObject o, int depth)
    {
        // Properties whose value is null or an empty string are left out of the line.
        var props = string.Join(", ", o.Properties.Where(p => p.Value is not null and not "").Select(p => $"{p.Definition.Type}={p.Value}"));
        Console.WriteLine($"{new string(' ', depth * 2)}{o.Name} [{o.Definition.Name}, id {o.Id}]{(props.Length > 0 ? " " + props : "")}");
        // Dead links are skipped; a Contains link prints its target as a child indented two more
        // spaces, and any other link prints as one arrow line naming the target and the relation
        // type.
        foreach (var link in o.AllLinks.Where(l => l.IsAlive()))
        {
            if (link.Definitition.Type == Relation.Contains)
                Print(link.To, depth + 1);
            else
                Console.WriteLine($"{new string(' ', depth * 2 + 2)}-> {link.To.Name} ({link.Definitition.Type})");
        }
    }
}
