/*
 * Stores byte-array values under string keys in the _keyvalue table through a DbTransactor. Writes
 * go through RunOnTransaction and reads through RunWithoutTransaction. AddOrUpdate first runs a
 * count query and then, as a separate transactor call, issues an update or an insert. Database
 * failures reach callers as InvalidOperationException, with the original exception as the inner
 * exception.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Valnevia.Services.Space.StorageLite;

namespace Valnevia.Space.Storage.SQLite.KeyValue;

public class KeyValueStorage : IKeyValueStorage
{
    private readonly ILogger _logger;
    private readonly DbTransactor _transactor;

    /// <summary>
    /// The logger is required here, but the transactor is stored without a null check.
    /// </summary>
    internal KeyValueStorage(DbTransactor transactor, ILogger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _transactor = transactor;
    }

    /// <summary>
    /// The key is validated only by IsKeyPresent, which throws ArgumentException for a null or
    /// empty key before any write happens.
    /// </summary>
    public void AddOrUpdate(string key, byte[] value)
    {
        if (IsKeyPresent(key))
        {
            Update(key, value);
        }
        else
        {
            Insert(key, value);
        }
    }

    private void Insert(string key, byte[] value)
    {
        try
        {
            _transactor.RunOnTransaction(connection =>
            {
                using var command = connection.CreateCommand();
                // Key and value are bound as parameters, and the byte array is stored as a blob.
                command.CommandText = $"insert into _keyvalue (key, value) values (@key, @value)";
                command.Parameters.AddWithValue($"@key", key);
                command.Parameters.AddWithValue($"@value", value);

                command.ExecuteNonQuery();
            });
        }
        catch (Exception e)
        {
            // Any failure inside the lambda or in the transactor is wrapped here.
            throw new InvalidOperationException($"Исключение при записи в _keyvalue", e);
        }
    }

    private void Update(string key, byte[] value)
    {
        try
        {
            _transactor.RunOnTransaction(connection =>
            {
                using var command = connection.CreateCommand();
                // When no row matches the key, nothing changes; the affected-row count is ignored.
                command.CommandText = $"update _keyvalue set value=@value where key=@key";
                command.Parameters.AddWithValue("@key", key);
                command.Parameters.AddWithValue("@value", value);

                // The statement runs synchronously, so errors from it are seen by
                // the surrounding catch.
                command.ExecuteNonQuery();
            });
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при обновлении _keyvalue", e);
        }
    }

    public byte[] Get(string key)
    {
        // The trace is written before validation, so a null or empty key is logged and then
        // rejected.
        _logger.LogTrace($"Получение value по ключу '{key}'");

        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentException("key is null or empty");
        }
        
        try
        {
            return _transactor.RunWithoutTransaction(connection =>
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = $" select value from _keyvalue WHERE key = @key";
                    command.Parameters.AddWithValue($"@key", key);
                    
                    using (var reader = command.ExecuteReader())
                    {
                        // A missing key returns null.
                        if (!reader.Read())
                        {
                            _logger.LogTrace($"Ключ '{key}' не найден");
                            return null;
                        }

                        object result = reader[0];

                        // A stored value that is not a blob, including NULL, which arrives as
                        // DBNull, is logged as an error and also returns null. The caller cannot
                        // tell this case from a missing key.
                        if (result is not byte[] bytes)
                        {
                            _logger.LogError($"Косяк. Не тот формат данных: {result.GetType().Name}");
                            return null;
                        }
                        
                        return bytes;
                    }
                }
            });
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при получении значения из БД по ключю {key}", e);
        }
    }

    public bool IsKeyPresent(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentException("key is null or empty");
        }

        try
        {
            return _transactor.RunWithoutTransaction(connection =>
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = $"select count(*) from _keyvalue WHERE key = @key";
                    command.Parameters.AddWithValue($"@key", key);
                    
                    using (var reader = command.ExecuteReader())
                    {
                        // count(*) always returns one row, so this path is reached only if reading
                        // fails.
                        if (!reader.Read())
                        {
                            throw new InvalidOperationException("cant read");
                        }

                        object result = reader[0];

                        // Microsoft.Data.Sqlite returns SQLite integers as long, and any other
                        // type throws.
                        long count = result switch
                        {
                            long l => l,
                            _ => throw new InvalidOperationException("count result is not string")
                        };

                        // The check uses greater than zero rather than equal to one, so duplicate
                        // rows for a key still count as present.
                        return count > 0;
                    }
                }
            });
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при получении значения из БД по ключу {key}", e);
        }
    }
}
