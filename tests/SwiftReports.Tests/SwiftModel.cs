/*
 * Builds the shipped dictionary once for all tests, then gives each Open call its own temporary
 * SQLite space, a core over it and one TCP/IP channel. The dictionary is filled by running two SQL
 * scripts from the test output's Scripts folder into a new temp database, then loaded through the
 * space's own connection helpers. TableBlob produces the stored form of a read table.
 */
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.StorageLite;
using Valnevia.Space.Dictionary;
using Valnevia.Swift.Model.Core;
using VELRENIA.Model.DLMS;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace SwiftReports.Tests;

/// <summary> The configurator's model over a local space (048 on 013's SQLite storage) with the shipped dictionary. </summary>
public static class SwiftModel
{
    /// <summary>
    /// Lazy runs the scripts and Load at most once, on the first Value, and every space Open builds
    /// shares the result.
    /// </summary>
    private static readonly Lazy<SpaceDictionary> Dictionary = new(() =>
    {
        var path = Path.Combine(Path.GetTempPath(), $"swift-dic-{Guid.NewGuid():N}.db");
        // With pooling off, disposing the connection closes the file before DbUtils opens the same
        // path again.
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            // Scripts run in this array order, each file's text as one command.
            foreach (var script in new[] { "dictionary.sql", "dictionary.swift.sql" })
            {
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scripts", script));
                command.ExecuteNonQuery();
            }
        }
        var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
        dictionary.Load();
        return dictionary;
    });

    /// <summary> A core over a new space holding a TCP/IP channel. </summary>
    public static async Task<(ISwiftCore Core, Valnevia.Swift.Model.Objects.Channel Channel)> Open()
    {
        var storage = new LiteStorage(Path.Combine(Path.GetTempPath(), $"swift-{Guid.NewGuid():N}.sqlite"), NullLogger.Instance);
        var space = new AddressSpace(storage, Dictionary.Value, NullLogger<AddressSpace>.Instance);
        // The communication root has no parent; the physical root's returned object becomes the
        // parent of the outside-devices object.
        space.AddObject(null, space.Dictionary.GetObjectByID((int)ObjectConsts.CommunicationRoot));
        space.AddObject(space.AddObject(null, space.Dictionary.GetObjectByID((int)ObjectConsts.PhysicRoot)),
            space.Dictionary.GetObjectByID((int)ObjectConsts.PknOutsideDevices));
        // Only bounds CreateCore: it is cancelled past 30 seconds.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var core = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        return (core, core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()));
    }

    /// <summary> A read table as the model stores it (a BinaryFormatter blob of <see cref="Table"/>). </summary>
    public static byte[] TableBlob(params string[][] rows)
    {
        // Column count comes from the first row, which is also added as a data row: two rows of
        // two cells give two columns and two rows. No rows throws on rows[0].
        var table = new Table(new ValueDefinition(), rows[0].Select(_ => new ValueDefinition()));
        foreach (var cells in rows)
        {
            var row = table.AddRow();
            for (var i = 0; i < cells.Length; i++)
                row[i] = cells[i];
        }
        using var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
        new BinaryFormatter().Serialize(stream, table);
#pragma warning restore SYSLIB0011
        return stream.ToArray();
    }
}
