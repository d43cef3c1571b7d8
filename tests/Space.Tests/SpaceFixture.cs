/*
 * Runs the shipped SQL script once into a fresh temp SQLite file, loads the dictionary from it
 * through the program's DbUtils path, and builds address spaces over any storage with that shared
 * dictionary. The file and the dictionary are both Lazy, so the script runs on first use and later
 * callers in the process get the same instance.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Storage;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace Space.Tests;

/// <summary> Shipped dictionary in a temp SQLite file, and spaces over the product's storages. </summary>
public static class SpaceFixture
{
    public static readonly string DictionaryScript = Path.Combine(AppContext.BaseDirectory, "Scripts", "dictionary.sql");

    private static readonly Lazy<string> DictionaryFile = new(() =>
    {
        var path = Path.Combine(Path.GetTempPath(), $"space-dic-{Guid.NewGuid():N}.db");
        // Pooling is off, so disposing this connection releases the file before DbUtils opens it
        // again.
        using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ConnectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = File.ReadAllText(DictionaryScript);
        command.ExecuteNonQuery();
        return path;
    });

    public static string DictionaryPath => DictionaryFile.Value;

    /// <summary> Opens the dictionary the way the program does: ".db" through DbUtils. </summary>
    public static SpaceDictionary LoadDictionary()
    {
        var connection = DbUtils.CreateConnection(DbUtils.CreateConnectionString(DictionaryPath));
        var dictionary = new SpaceDictionary(connection);
        dictionary.Load();
        return dictionary;
    }

    private static readonly Lazy<SpaceDictionary> SharedDictionary = new(LoadDictionary);

    public static ISpaceDictionary Dictionary => SharedDictionary.Value;

    public static AddressSpace CreateSpace(ISpaceStorage storage)
        => new AddressSpace(storage, Dictionary, NullLogger<AddressSpace>.Instance);

    /// <summary>
    /// Casts the ObjectConsts value to the dictionary's integer object ID.
    /// </summary>
    public static IObjectDefinition Def(ObjectConsts id) => Dictionary.GetObjectByID((int)id);
}
