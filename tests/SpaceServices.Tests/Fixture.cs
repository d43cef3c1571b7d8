/*
 * Builds dictionaries and address spaces for the service tests. Each LoadDictionary call writes
 * the shipped script plus optional extra SQL into its own temp SQLite file and loads it through
 * DbUtils. A lazily loaded shared copy serves tests that need no extra rows. Tree lays out the
 * small tree that the device and replace tests start from.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace SpaceServices.Tests;

/// <summary> The shipped dictionary in a temp SQLite file (with optional extra rows), and spaces over the in-memory storage. </summary>
public static class Fixture
{
    public static SpaceDictionary LoadDictionary(string extraSql = null)
    {
        var path = Path.Combine(Path.GetTempPath(), $"space-services-dic-{Guid.NewGuid():N}.db");
        // The using block, with pooling off, closes the setup connection before DbUtils opens the
        // same file for the dictionary.
        using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ConnectionString))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // extraSql is appended after the script. When it is null nothing is appended, since C#
            // string concatenation treats null as empty.
            command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql")) + extraSql;
            command.ExecuteNonQuery();
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
        dictionary.Load();
        return dictionary;
    }

    private static readonly Lazy<SpaceDictionary> Shared = new(() => LoadDictionary());

    public static ISpaceDictionary Dictionary => Shared.Value;

    /// <summary>
    /// Null arguments fall back to a new in-memory stub storage and the shared dictionary.
    /// </summary>
    public static AddressSpace CreateSpace(ISpaceStorage storage = null, ISpaceDictionary dictionary = null)
        => new(storage ?? new AddressSpaceStorageStub(), dictionary ?? Dictionary, NullLogger<AddressSpace>.Instance);

    public static IObjectDefinition Def(ObjectConsts id) => Dictionary.GetObjectByID((int)id);

    /// <summary> Roots, the external devices storage, a group and a channel </summary>
    public static (AddressSpace Space, SpaceObject Root, SpaceObject Group, SpaceObject Channel) Tree(ISpaceStorage storage = null)
    {
        var space = CreateSpace(storage);
        _ = space.Roots;
        var root = space.AddObject(null, Def(ObjectConsts.PhysicRoot));
        space.AddObject(root, Def(ObjectConsts.PknOutsideDevices));
        var group = space.AddObject(root, Def(ObjectConsts.Group));
        var channel = space.AddObject(space.AddObject(null, Def(ObjectConsts.CommunicationRoot)), Def(ObjectConsts.ConnectDirectTcpIp));
        return (space, root, group, channel);
    }
}
