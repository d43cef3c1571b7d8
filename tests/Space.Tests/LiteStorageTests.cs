/*
 * Exercises LiteStorage over temporary SQLite files. It covers the shared space scenario, the
 * key-value and sign stores, transactions and backups, link removal, value round trips, and
 * migration of an older file layout. Each test gets its own file from NewFile. Objects are built
 * from AddObjectArgs, whose OutId and OutLinkId are read back after AddObjects or LinkObjects
 * fills them in.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Storage;
using Valnevia.Space.Storage.SQLite;
using Xunit;

namespace Space.Tests;

public class LiteStorageTests
{
    /// <summary>
    /// A new GUID on each call keeps every test, and every backup, on its own file.
    /// </summary>
    private static string NewFile() => Path.Combine(Path.GetTempPath(), $"space-lite-{Guid.NewGuid():N}.sqlite");

    private static LiteStorage Open(string path) => new(path, NullLogger.Instance);

    /// <summary>
    /// A PhysicRoot object with no properties. Each call returns a new instance, so two calls
    /// produce two distinct roots.
    /// </summary>
    private static AddObjectArgs Root() => new(AddObjectArgs.RootId, (int)ObjectConsts.PhysicRoot, "root", Array.Empty<PropertyArgs>(),
        Relation.Contains, 1, DateTimeOffset.UtcNow, DateTimeOffset.MaxValue, Guid.Empty);

    [Fact]
    public void SpaceOverSqliteFile()
    {
        var path = NewFile();
        // The factory reopens the same path, so the scenario can check what survives a reopen;
        // this storage is run with keepsHistory false.
        SpaceScenario.BuildChangeAndReopen(() => Open(path), keepsHistory: false);
    }

    [Fact]
    public void KeyValueSignsBackupAndTransactions()
    {
        var path = NewFile();
        var storage = Open(path);
        storage.GetKeyValueStorage().AddOrUpdate("k", new byte[] { 1, 2 });
        // A second write to the same key replaces the stored value.
        storage.GetKeyValueStorage().AddOrUpdate("k", new byte[] { 3 });
        Assert.Equal(new byte[] { 3 }, storage.GetKeyValueStorage().Get("k"));

        // Signs use their own class, opened on the same file as the storage.
        var signs = new SignStorage(path, NullLogger.Instance);
        signs.SetSign("configured", "yes");
        Assert.True(signs.IsSignPresent("configured", out var value));
        Assert.Equal("yes", value);
        // DeleteSign reports whether there was a sign to remove.
        Assert.True(signs.DeleteSign("configured"));
        Assert.False(signs.IsSignPresent("configured", out _));

        storage.BeginTransaction();
        storage.AddObjects(new[] { Root() });
        // The rolled-back insert must leave no root behind.
        storage.RollbackTransaction();
        Assert.Empty(storage.RootObjects());

        storage.AddObjects(new[] { Root() });
        var backup = NewFile();
        // The backup is opened as a separate storage and must hold the one committed root.
        storage.MakeBackup(backup);
        Assert.Single(Open(backup).RootObjects());
    }

    [Fact]
    public void RemovedLinkRowGoesAndItsTargetStaysWhileAnotherLinkPointsToIt()
    {
        var storage = Open(NewFile());
        var a = Root();
        var b = Root();
        storage.AddObjects(new[] { a, b });
        // a.OutId can be used here because AddObjects filled it in.
        var child = new AddObjectArgs(a.OutId, (int)ObjectConsts.Group, "child", Array.Empty<PropertyArgs>(),
            Relation.Contains, 1, DateTimeOffset.UtcNow, DateTimeOffset.MaxValue, Guid.Empty);
        storage.AddObjects(new[] { child });
        // A second Contains link gives the child two parents.
        var second = new LinkObjectAddArgs(b.OutId, child.OutId, Relation.Contains, 1, DateTimeOffset.UtcNow);
        storage.LinkObjects(new[] { second });

        // Removing only the second link keeps the child reachable through a.
        storage.RemoveLinksForever(new[] { second.OutId });

        Assert.Empty(storage.GetLinksByLinksIds(new[] { second.OutId }));
        Assert.Equal(a.OutId, storage.GetLinksTo(child.OutId).Single().ToId);
        // Removing the child's own link, the last one pointing to it, removes the child object as
        // well.
        storage.RemoveLinksForever(new[] { child.OutLinkId });
        Assert.Empty(storage.GetObjects(new[] { child.OutId }));
    }

    [Fact]
    public void NullEnumAndHalfHourOffsetValuesAreReadBack()
    {
        var storage = Open(NewFile());
        // An offset of 330 minutes is +05:30, which is not a whole number of hours.
        var at = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromMinutes(330));
        // One object carries a null value, an enum value and a DateTimeOffset.
        var properties = new[] { new PropertyArgs(PropertyType.Comment, null), new PropertyArgs(PropertyType.Description, Relation.Contains), new PropertyArgs(PropertyType.SerialNumber, at) };
        storage.AddObjects(new[] { new AddObjectArgs(AddObjectArgs.RootId, (int)ObjectConsts.PhysicRoot, "root", properties,
            Relation.Contains, 1, DateTimeOffset.UtcNow, DateTimeOffset.MaxValue, Guid.Empty) });

        // The enum comes back as its long value and the timestamp keeps its offset. Ordering by Id
        // must give the order in which the properties were supplied.
        Assert.Equal(new object[] { null, (long)Relation.Contains, at }, storage.GetAllProperties().OrderBy(p => p.Id).Select(p => p.Value));
    }

    [Fact]
    public void Version1FileIsMigrated()
    {
        var path = NewFile();
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            using var command = connection.CreateCommand();
            // The older layout has objects, links with a single combined index, and properties. It
            // also holds a utility object -1 with an empty GUID, linked to root 1.
            command.CommandText =
                "CREATE TABLE objects (object_id INTEGER PRIMARY KEY, object_type_id INTEGER NOT NULL, object_name TEXT NOT NULL, object_guid TEXT NOT NULL);" +
                "CREATE TABLE links (link_id INTEGER PRIMARY KEY, object_from_id INTEGER NOT NULL, object_to_id INTEGER NOT NULL);" +
                "CREATE INDEX links_indexes ON links (object_from_id, object_to_id);" +
                "CREATE TABLE properties (id INTEGER PRIMARY KEY, property_type_id INTEGER NOT NULL, object_owner_id INTEGER NOT NULL, property_value BLOB, time_stamp TEXT NOT NULL, quality INTEGER NOT NULL, property_value_type INTEGER NOT NULL);" +
                "INSERT INTO objects VALUES (-1, -1, 'utility', $utility);" +
                "INSERT INTO objects VALUES (1, 0, 'old root', $root);" +
                "INSERT INTO links VALUES (1, -1, 1);";
            // This layout stores GUIDs as text.
            command.Parameters.AddWithValue("$utility", Guid.Empty.ToString());
            command.Parameters.AddWithValue("$root", Guid.NewGuid().ToString());
            command.ExecuteNonQuery();
        }

        // Opening the file is what performs the migration.
        var storage = Open(path);

        // The old root can still be read by its name after migration.
        Assert.Equal("old root", storage.RootObjects().Single().Name);
        using var check = new SqliteConnection($"Data Source={path};Pooling=False");
        check.Open();
        using var indexes = check.CreateCommand();
        indexes.CommandText = "SELECT group_concat(name) FROM sqlite_master WHERE type = 'index' AND tbl_name = 'links'";
        // The combined index is replaced by separate from and to indexes.
        Assert.Equal("links_from_index,links_to_index", indexes.ExecuteScalar());
    }
}
