/*
 * Prepares the database file before use. It clears a read-only attribute, opens a connection, and
 * then either migrates an old-format database or runs the table creation script and ensures the
 * utility root object exists. The logger given to CreateOrOpenDb is kept in a static field so the
 * private helpers can log; they call it with ?. because the field is null before the first call.
 * Errors are logged and rethrown, except in the attribute handling, where they are only logged.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using Valnevia.Services.Space.StorageLite.Model;

namespace Valnevia.Services.Space.StorageLite;

internal static class DbCreator
{
    private static ILogger _logger;
    
    public static void CreateOrOpenDb(string pathToDbFile, ILogger logger)
    {
        _logger = logger;
        try
        {
            // Existence is checked before opening because the connection is opened with
            // ReadWriteCreate, which creates the file; after opening, the file would always exist.
            bool exists = File.Exists(pathToDbFile);
            
            TakeOffReadOnlyAttribute(pathToDbFile);
            
            using ( var connection = DbConnectionCreator.Create(pathToDbFile) )
            {
                if (exists && DbMigrator.IsNeedMigrate(connection))
                {
                    logger.LogInformation("LiteStorage. Запускаю миграцию БД ver1 => ver2");
                    DbMigrator.MigrateFromVer1ToVer2(connection);
                    logger.LogInformation("LiteStorage. Миграция успешно выполнена");
                    // After a migration the method returns without running the creation script or
                    // checking for the utility object.
                    return;
                }

                CreateTablesIfNeed(connection);

                CreateUtilityObject(connection);
            }
        }
        catch ( Exception e )
        {
            logger.LogError(e, $"Не удалось создать/открыть файл базы данных {pathToDbFile}");
            throw;
        }
    }

    private static void CreateTablesIfNeed(SqliteConnection openedConnection)
    {
        try
        {
            string pathToCreateDbScripts = PathHelper.GetPathToCreateDbScript();
            if ( !File.Exists(pathToCreateDbScripts) )
            {
                throw new FileNotFoundException($"Не найден файл со скриптами создания таблиц {pathToCreateDbScripts}");
            }

            var commands =
                File.ReadAllLines(pathToCreateDbScripts, System.Text.Encoding.UTF8);
            // Each line of the script runs as a separate command, so every statement must fit on
            // one line.
            foreach ( string command in commands )
            {
                using var sqliteCommand = openedConnection.CreateCommand();
                
                sqliteCommand.CommandText = command;
                sqliteCommand.ExecuteNonQuery();
            }
        }
        catch ( Exception e )
        {
            _logger?.LogError(e, "Не удалось создать таблицы в БД");
            throw;
        }
    }

    private static void CreateUtilityObject(SqliteConnection connection)
    {
        // The utility object is looked up by id -1, and insertion is skipped when it already
        // exists, so repeated starts do not add it twice.
        var objects = DbCrud.GetObjects(connection, new[] { -1 });
        if ( objects.Any() )
        {
            return;
        }

        using var command = DbObjectHelper.CreateInsertRootUtilityObject(connection);

        try
        {
            command.ExecuteNonQuery();
        }
        catch ( Exception e )
        {
            _logger?.LogError(e, $"Ошибка при создании вспомогательного самого что ни на есть корневого объекта"); 
            throw;
        }
    }

    private static void TakeOffReadOnlyAttribute(string pathToDbFile)
    {
        if ( !File.Exists(pathToDbFile) )
        {
            return;
        }
        
        try
        {
            FileAttributes attributes = File.GetAttributes(pathToDbFile);
            if ( !attributes.HasFlag(FileAttributes.ReadOnly) )
            {
                return;
            }
            
            attributes = attributes & ~FileAttributes.ReadOnly;
            File.SetAttributes(pathToDbFile, attributes);
        }
        catch ( Exception e )
        {
            // A failure here is only logged, and opening continues; a file that is still read-only
            // can then fail at the first write.
            _logger?.LogError( e, "LiteStorage. Не смог получить/установить атрибуты файла БД" );
        }
    }
}
