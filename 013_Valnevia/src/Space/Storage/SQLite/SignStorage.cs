/*
 * Keeps named string flags, each with an optional value, in the _signs table of a SQLite file. The
 * constructor prepares the database through DbCreator before anything else. Each operation opens
 * its own connection from DbConnectionCreator and disposes it at the end, so no connection is held
 * between calls. SetSign reads first and then updates or inserts, which uses two connections.
 * Database failures are wrapped in InvalidOperationException.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Valnevia.Services.Space.StorageLite;

namespace Valnevia.Space.Storage.SQLite;

public class SignStorage : ISignStorage
{
    private readonly string _pathToDbFile;
    private readonly ILogger _logger;
    private readonly DbConnectionCreator _connectionCreator;

    /// <param name="logger">Объект логирования</param>
    /// <param name="pathToDbFile">Путь к файлу базы данных</param>
    public SignStorage(string pathToDbFile, ILogger logger)
    {
        _pathToDbFile = pathToDbFile;
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        // The holder is static, so the most recently constructed SignStorage decides which logger
        // LoggerHolder returns.
        LoggerHolder.Set(_logger);
        
        // Creation or migration runs synchronously here, and its exceptions propagate out of the
        // constructor.
        DbCreator.CreateOrOpenDb(_pathToDbFile, logger);
        _connectionCreator = new DbConnectionCreator(_pathToDbFile);
    }

    public bool DeleteSign(string sign)
    {
        _logger.LogTrace($"Удаление признака {sign}");
        if (string.IsNullOrEmpty(sign))
        {
            // An empty sign also raises ArgumentNullException, not only a null one.
            throw new ArgumentNullException(nameof(sign));
        }
        
        try
        {
            using (var connection = _connectionCreator.Create())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"DELETE from _signs where sign = @param1";
                command.Parameters.AddWithValue($"@param1", sign);
                    
                // Returns true only when exactly one row is removed: a missing sign gives 0 and
                // returns false.
                return command.ExecuteNonQuery() == 1;
            }
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при удалении признака из БД", e);
        }
    }

    public bool IsSignPresent(string sign, out string value)
    {
        _logger.LogTrace($"Получение признака {sign}");
        if (string.IsNullOrEmpty(sign))
        {
            throw new ArgumentNullException(nameof(sign));
        }
        
        try
        {
            using (var connection = _connectionCreator.Create())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"select sign, value from _signs where sign = @param1";
                command.Parameters.AddWithValue($"@param1", sign);
                    
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        _logger.LogTrace($"Признак '{sign}' не найден");
                        value = null;
                        return false;
                    }

                    // A NULL column becomes null through the as cast, so a true result with a null
                    // value means the sign exists without a value.
                    value = reader[1] as string;

                    _logger.LogTrace($"Признак '{sign}' обнаружен. value={value}");
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            throw new InvalidOperationException("Исключение при получении признака из БД", e);
        }
    }

    /// <summary>
    /// The sign is validated inside IsSignPresent, which throws for a null or empty sign before any
    /// write. The default value of null is stored as NULL.
    /// </summary>
    public void SetSign(string sign, string value = default)
    {
        _logger.LogTrace($"Установка признака '{sign}'={value}");

        if (IsSignPresent(sign, out string _))
        {
            Update(sign, value);
        }
        else
        {
            Insert(sign, value);
        }
        
        _logger.LogTrace($"Признак '{sign}'={value} установлен");
    }

    private void Insert(string sign, string value)
    {
        try
        {
            using (var connection = _connectionCreator.Create())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"insert into _signs (sign, value) values (@param1, @param2)";
                command.Parameters.AddWithValue($"@param1", sign);
                // A null value is replaced by DBNull.Value so that the column receives SQL NULL.
                command.Parameters.AddWithValue($"@param2", value ?? (object) DBNull.Value);
                    
                command.ExecuteNonQuery();
            }
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при записи признака в БД", e);
        }
    }

    private void Update(string sign, string value)
    {
        try
        {
            using (var connection = _connectionCreator.Create())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"update _signs set value=@value where sign=@sign";
                command.Parameters.AddWithValue("@sign", sign);
                command.Parameters.AddWithValue("@value", value ?? (object) DBNull.Value);

                // When no row matches the sign, zero rows are updated and no error is raised.
                command.ExecuteNonQuery();
            }
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Исключение при обновлении признака в БД", e);
        }
    }
}
