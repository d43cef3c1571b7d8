using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandStorage;
using Xunit;
using CommandType = Valnevia.Commands.CommandType;
using StoredArgument = Valnevia.Services.CommandStorage.CommandArgument;
using StoredCommand = Valnevia.Services.CommandStorage.Command;

namespace Commands.Tests;

public class CommandStorageTests
{
    /// <summary>
    /// Pooling is off so that no pooled connection keeps the file open after use, which the
    /// file-deletion check relies on.
    /// </summary>
    private static DbCommandStorage Storage(string path) => new(DbCommandStorage.SQLiteProvider, $"Data Source={path};Pooling=False", NullLogger.Instance);

    /// <summary>
    /// Runs one SQL text on its own connection and returns the first column of the first row;
    /// SQLite counts come back as long, hence the 0L and 1L checks.
    /// </summary>
    private static object Scalar(string path, string sql)
    {
        using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        return command.ExecuteScalar();
    }

    [Fact]
    public void The_storage_created_from_its_script_keeps_commands_with_arguments_per_object()
    {
        var path = CommandsFixture.TempDb();
        var storage = Storage(path);
        using (var context = storage.OpenStorageContext())
            context.CreateStorage();
        var (space, agent) = CommandsFixture.SpaceWithAgent();
        // The query command is built for the agent with its phase argument set to 2.
        var query = ObjectCommandFactory.CreateEx(space, agent.Id, agent.Definition.ID, CommandType.QueryByInterval, new[] { ((int)CommandArgumentType.Phase, (object)2) });

        long first = storage.Add(query);
        // Adding several commands at once returns their IDs, which follow on from the single add.
        var more = storage.Add(new[] { query, query });
        // A command for a different object, used to show that reads are filtered by object.
        storage.Add(new StoredCommand(Guid.NewGuid(), agent.Id + 100, CommandType.SetTimeZone, new List<StoredArgument> { new(PropertyType.SerialNumber, "3", PropertyValueType.I4) }));

        Assert.Equal(new[] { first + 1, first + 2 }, more);
        var read = storage.GetCommandsForObjects(new[] { agent.Id });
        Assert.Equal(new[] { first, first + 1, first + 2 }, read.Select(c => c.CommandId).OrderBy(i => i));
        Assert.All(read, c => Assert.Equal(CommandType.QueryByInterval, c.Type));
        // The argument's value is read back as the string "2".
        Assert.Equal("2", read[0].Arguments.Single(a => (int)a.Type == (int)CommandArgumentType.Phase).Value);
        // The creation time is set by the storage on insert, close to now.
        Assert.True(DateTimeOffset.UtcNow - read[0].CreationTime < TimeSpan.FromMinutes(5));

        storage.Delete(first);
        Assert.Equal(2, storage.GetCommandsForObjects(new[] { agent.Id }).Count);
        storage.Clear();
        Assert.Empty(storage.GetCommandsForObjects(new[] { agent.Id, agent.Id + 100 }));
        // Clear removes the argument rows too, not only the commands.
        Assert.Equal(0L, Scalar(path, "SELECT COUNT(*) FROM COMMAND_ARGUMENTS"));

        using (var context = storage.OpenStorageContext())
            context.DeleteStorage();
        // Deleting the storage removes the database file itself.
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void A_command_stored_without_arguments_is_found_for_its_object()
    {
        var storage = Storage(CommandsFixture.TempDb());
        using (var context = storage.OpenStorageContext())
            context.CreateStorage();
        storage.Add(new StoredCommand(Guid.Empty, 7, CommandType.SetTimeZone, new List<StoredArgument>()));

        // A command with no arguments is still returned for its object, with an empty argument
        // list.
        var read = Assert.Single(storage.GetCommandsForObjects(new[] { 7 }));
        Assert.Equal(CommandType.SetTimeZone, read.Type);
        Assert.Empty(read.Arguments);
    }

    [Fact]
    public void An_old_database_with_an_integer_value_column_is_recreated_and_a_current_one_is_kept()
    {
        var old = CommandsFixture.TempDb();
        // Builds the old layout, whose argument value column is INTEGER, with one command row.
        Scalar(old, "CREATE TABLE COMMANDS (COMMAND_ID INTEGER PRIMARY KEY, USER_ID BLOB, OBJECT_ID INTEGER, COMMAND_TYPE INTEGER, COMMAND_CREATION_TIME TEXT);"
            + "CREATE TABLE COMMAND_ARGUMENTS (COMMAND_ARGUMENT_ID INTEGER PRIMARY KEY, COMMAND_ARGUMENT_TYPE INTEGER, COMMAND_ARGUMENT_VALUE INTEGER, COMMAND_ARGUMENT_VALUE_TYPE INTEGER, COMMAND_ID INTEGER);"
            + "INSERT INTO COMMANDS (OBJECT_ID, COMMAND_TYPE) VALUES (1, 700015);");
        var storage = Storage(old);
        using (var context = storage.OpenStorageContext())
            storage.MigrateDatabase(context.Context);
        // Migration recreates the tables: the value column becomes TEXT, user_version is set to 1
        // and the old command is gone.
        Assert.Equal("TEXT", Scalar(old, "SELECT type FROM pragma_table_info('COMMAND_ARGUMENTS') WHERE name = 'COMMAND_ARGUMENT_VALUE'"));
        Assert.Equal(1L, Scalar(old, "PRAGMA user_version"));
        Assert.Equal(0L, Scalar(old, "SELECT COUNT(*) FROM COMMANDS"));

        var current = CommandsFixture.TempDb();
        var kept = Storage(current);
        using (var context = kept.OpenStorageContext())
            context.CreateStorage();
        kept.Add(new StoredCommand(Guid.Empty, 5, CommandType.QueryByInterval, new List<StoredArgument>()));
        using (var context = kept.OpenStorageContext())
            kept.MigrateDatabase(context.Context);
        // A database already in the current layout is left alone: its command stays and
        // user_version is still 0.
        Assert.Equal(1L, Scalar(current, "SELECT COUNT(*) FROM COMMANDS"));
        Assert.Equal(0L, Scalar(current, "PRAGMA user_version"));

        var empty = Storage(CommandsFixture.TempDb());
        using (var context = empty.OpenStorageContext())
            Assert.Throws<InvalidProgramException>(() => empty.MigrateDatabase(context.Context));
    }
}
