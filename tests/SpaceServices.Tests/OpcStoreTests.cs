/*
 * Tests OpcAddressSpace and OpcXml over a PostgreSQL database built for each test from the
 * dictionary and OPC store scripts. Changes to object names and property values are written in the
 * background. Tests therefore wait on UpdatesProcessed before reading the database through Scalar,
 * and reopen the store to check what was persisted. Each test instance creates its database in the
 * constructor and drops it in Dispose.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Services.Space.Opc;
using Valnevia.Space.Dictionary.Opc;
using Xunit;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace SpaceServices.Tests;

/// <summary> The old OPC store over PostgreSQL (env VALNEVIA_PG), in a fresh database made from the shipped scripts. </summary>
public sealed class OpcStoreTests : IDisposable
{
    /// <summary>
    /// Falls back to a local server when VALNEVIA_PG is not set.
    /// </summary>
    private static readonly string Server = Environment.GetEnvironmentVariable("VALNEVIA_PG")
        ?? "Host=127.0.0.1;Port=55432;Username=postgres;Database=postgres";

    // as the program does at its start: the store's XML is windows-1251
    static OpcStoreTests() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

    /// <summary>
    /// The N format gives lowercase hex digits, so the name is valid unquoted in CREATE and DROP.
    /// </summary>
    private readonly string _database = $"valnevia_opc_{Guid.NewGuid():N}";
    private readonly string _connectionString;

    public OpcStoreTests()
    {
        Execute(Server, $"CREATE DATABASE {_database}");
        // With pooling off, no idle connection keeps the database open when Dispose drops it.
        _connectionString = new NpgsqlConnectionStringBuilder(Server) { Database = _database, Pooling = false, Timeout = 10, CommandTimeout = 30 }.ConnectionString;
        // The dictionary script has to run before the store script.
        Execute(_connectionString, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql")));
        Execute(_connectionString, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", "opc-store.sql")));
    }

    [Fact]
    public void StoreKeepsObjectsPropertiesAndTheirChanges()
    {
        var dictionary = new OpcDictionary(DbUtils.CreateConnection(_connectionString));
        var store = new OpcAddressSpace(_connectionString, NullLogger.Instance);
        // Load reads the store using the dictionary's definitions and exposes its root.
        store.Load(dictionary);
        Assert.Equal("Адресное пространство", store.Root.Name);

        var channelDef = dictionary.ObjectsDefinition[2];
        // With no children yet, the first free number is 1; after the add it moves on to 2.
        var number = store.GetFreeObjectNumber(store.Root, channelDef);
        var channel = store.AddObject(store.Root, channelDef, "Канал 1", "", number,
            new ObjectPropertyArg { PropertyDefinition = dictionary.GetPropertyByID(1), Value = "10.0.0.1" },
            new ObjectPropertyArg { PropertyDefinition = dictionary.GetPropertyByID(2), Value = "secret" });
        Assert.Equal(1, channel.Number);
        Assert.Equal(2, store.GetFreeObjectNumber(store.Root, channelDef));

        // These three edits are queued and written in the background, and UpdatesProcessed is
        // signalled once they have been handled.
        channel.Name = "Канал A";
        channel.PropertyByID(1).Value = "10.0.0.2";
        channel.PropertyByID(2).Value = "secret2";
        Assert.True(store.UpdatesProcessed.WaitOne(TimeSpan.FromSeconds(20)));

        // a changed protected value is stored encrypted
        var stored = (string)Scalar("SELECT Value FROM Property WHERE PropertyID = 2");
        // Decrypting with OpcAddressSpace.CryptPropertyPwd must return the last value set.
        Assert.Equal("secret2", CryptoAPI.Decrypt(stored, OpcAddressSpace.CryptPropertyPwd));

        // A second instance reads straight from the database, so the asserts below see only what
        // was persisted.
        var reopened = new OpcAddressSpace(_connectionString, NullLogger.Instance);
        reopened.Load(dictionary);
        var read = Assert.Single(reopened.Root.Children);
        Assert.Equal(("Канал A", 1), (read.Name, read.Number));
        // Property 2 reads back as plain text after the reopen.
        Assert.Equal(new object[] { "10.0.0.2", "secret2" }, read.Properties.OrderBy(p => p.Definition.ID).Select(p => p.Value));
        Assert.True(reopened.DeleteObjects(new[] { read }));
        // Deleting the object removes its property rows as well; COUNT(*) comes back as a long.
        Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Property"));
    }

    /// <summary> A protected value whose ciphertext outgrows the column can never be written. </summary>
    [Fact]
    public void WriteThatAlwaysFailsDoesNotHoldUpTheQueue()
    {
        var dictionary = new OpcDictionary(DbUtils.CreateConnection(_connectionString));
        var store = new OpcAddressSpace(_connectionString, NullLogger.Instance);
        store.Load(dictionary);
        var channel = store.AddObject(store.Root, dictionary.ObjectsDefinition[2], "Канал 1", "", 1,
            new ObjectPropertyArg { PropertyDefinition = dictionary.GetPropertyByID(1), Value = "10.0.0.1" },
            new ObjectPropertyArg { PropertyDefinition = dictionary.GetPropertyByID(2), Value = "secret" });

        // This value cannot be written, yet the wait must still complete.
        channel.PropertyByID(2).Value = new string('x', 130);
        Assert.True(store.UpdatesProcessed.WaitOne(TimeSpan.FromSeconds(20)));

        // A later, valid change must still reach the database after the failed one.
        channel.PropertyByID(1).Value = "10.0.0.2";
        Assert.True(store.UpdatesProcessed.WaitOne(TimeSpan.FromSeconds(20)));
        Assert.Equal("10.0.0.2", Scalar("SELECT Value FROM Property WHERE PropertyID = 1"));
    }

    [Fact]
    public void BranchExportImportsBack()
    {
        var dictionary = new OpcDictionary(DbUtils.CreateConnection(_connectionString));
        var store = new OpcAddressSpace(_connectionString, NullLogger.Instance);
        store.Load(dictionary);
        // Number 7 and Good quality are set so the round trip can check them.
        var channel = store.AddObject(store.Root, dictionary.ObjectsDefinition[2], "Канал 7", "Описание", 7,
            new ObjectPropertyArg { PropertyDefinition = dictionary.GetPropertyByID(1), Value = "10.0.0.7", Quality = Quality.Good });

        using var stream = new MemoryStream();
        // Saves only this branch to XML in memory, then rewinds the stream before reading it back.
        new OpcXml().Save(stream, channel);
        stream.Position = 0;
        var imported = new OpcXml().Read(stream, dictionary);

        Assert.Equal(("Канал 7", 7, 2), (imported.Name, imported.Number, imported.Definition.ID));
        Assert.Equal("10.0.0.7", Assert.Single(imported.Properties).Value);
    }

    /// <summary>
    /// Opens a new connection for each query, separate from the store's own connections.
    /// </summary>
    private object Scalar(string sql)
    {
        using var connection = new NpgsqlConnection(_connectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        return command.ExecuteScalar();
    }

    /// <summary>
    /// Runs SQL that returns no rows, with a 30 s timeout that also covers the script files.
    /// </summary>
    private static void Execute(string connectionString, string sql)
    {
        using var connection = new NpgsqlConnection(connectionString);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection) { CommandTimeout = 30 };
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Clears the pools first, then drops the database through the server connection.
    /// </summary>
    public void Dispose()
    {
        NpgsqlConnection.ClearAllPools();
        Execute(Server, $"DROP DATABASE IF EXISTS {_database} WITH (FORCE)");
    }
}
