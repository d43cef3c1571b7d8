using Microsoft.Data.Sqlite;

namespace Valnevia.Services.Space.StorageLite;

/// <summary>
/// Each call returns a new, already open connection; the caller owns it and must dispose it.
/// </summary>
public class DbConnectionCreator
{
    private readonly string _pathToDbFile;

    public DbConnectionCreator(string pathToDbFile)
    {
        _pathToDbFile = pathToDbFile;
    }

    public SqliteConnection Create()
    {
        return Create(_pathToDbFile);
    }

    public Task<SqliteConnection> CreateAsync()
    {
        return CreateAsync(_pathToDbFile);
    }

    public static string CreateConnectionString(string pathToDbFile)
    {
        var builder = new SqliteConnectionStringBuilder
        {
            DataSource = pathToDbFile,
            Mode = SqliteOpenMode.ReadWriteCreate,
            ForeignKeys = true,
        };
        return builder.ConnectionString;
    }
    public static SqliteConnection Create(string pathToDbFile)
    {
        var connection = new SqliteConnection(CreateConnectionString(pathToDbFile));
        connection.Open();

        // A negative cache_size is in KiB, not pages: 163840 KiB is 160 MiB per connection.
        connection.Pragma("cache_size=-163840"); // 160MB
        connection.Pragma("journal_mode=DELETE");
        // FULL syncs on every commit, favouring durability over write speed.
        connection.Pragma("synchronous=FULL");
        connection.Pragma("temp_store=MEMORY");

        return connection;
    }
    public static async Task<SqliteConnection> CreateAsync(string pathToDbFile)
    {
        var connection = new SqliteConnection(CreateConnectionString(pathToDbFile));
        await connection.OpenAsync();
        
        connection.Pragma("cache_size=-163840"); // 160MB
        connection.Pragma("journal_mode=DELETE");
        connection.Pragma("synchronous=FULL");
        connection.Pragma("temp_store=MEMORY");

        return connection;
    }
}
