/*
 * Adapts an NpgsqlConnection to the IDbConnection interface so PostgreSQL can be used through the
 * same calls as other ADO.NET connections. Nearly every member simply forwards to the inner
 * connection. The exception is CreateCommand, which wraps each new Npgsql command in
 * CommandWrapper. That wrapper rewrites CommandText on assignment and forwards everything else to
 * the command it wraps.
 */
using System;
using System.Data;
using Npgsql;

namespace Valnevia.Services.Space.Connections;

/// <summary>
/// Враппер для PostgreSql (Npgsql), для совместимости с SqlClient
/// </summary>
public class PostgreSqlDbConnectionWrapper : IDbConnection
{
    public PostgreSqlDbConnectionWrapper(string connectionString)
    {
        // The connection is only constructed here, not opened; Open must be called before any
        // command is executed.
        _npgsqlConnection = new NpgsqlConnection(connectionString);
    }


    private NpgsqlConnection _npgsqlConnection;

    private class CommandWrapper : IDbCommand
    {
        /// <summary>
        /// Заменяет [] на пусто
        /// </summary>
        /// <param name="internalDbCommand"></param>
        public CommandWrapper(IDbCommand internalDbCommand)
        {
            // The wrapped command is required, so a null argument fails at construction rather
            // than on first use.
            _internalDbCommand = internalDbCommand ?? throw new ArgumentNullException("internalDbCommand");
        }

        private IDbCommand _internalDbCommand;

        public string CommandText
        {
            get => _internalDbCommand.CommandText;
            // Every '[' and ']' anywhere in the assigned text is removed, so "[Table].[Column]"
            // reaches PostgreSQL as "Table.Column". A null value throws from Replace before
            // anything reaches the inner command.
            set => _internalDbCommand.CommandText = value.Replace("[", "").Replace("]", "");
        }

        public int CommandTimeout
        {
            get => _internalDbCommand.CommandTimeout;
            set => _internalDbCommand.CommandTimeout = value;
        }

        public CommandType CommandType
        {
            get => _internalDbCommand.CommandType;
            set => _internalDbCommand.CommandType = value;
        }

        public IDbConnection Connection
        {
            // Returns the inner command's connection, which is the NpgsqlConnection that created
            // it, not this wrapper.
            get => _internalDbCommand.Connection;
            set => _internalDbCommand.Connection = value;
        }

        /// <summary>
        /// This is the inner command's own collection, so parameters from CreateParameter are
        /// Npgsql parameters, and their names are not bracket-stripped.
        /// </summary>
        public IDataParameterCollection Parameters => _internalDbCommand.Parameters;

        public IDbTransaction Transaction
        {
            get => _internalDbCommand.Transaction;
            set => _internalDbCommand.Transaction = value;
        }

        public UpdateRowSource UpdatedRowSource
        {
            get => _internalDbCommand.UpdatedRowSource;
            set => _internalDbCommand.UpdatedRowSource = value;
        }

        public void Cancel() => _internalDbCommand.Cancel();
        public IDbDataParameter CreateParameter() => _internalDbCommand.CreateParameter();
        public void Dispose() => _internalDbCommand.Dispose();
        public int ExecuteNonQuery() => _internalDbCommand.ExecuteNonQuery();
        public IDataReader ExecuteReader() => _internalDbCommand.ExecuteReader();
        public IDataReader ExecuteReader(CommandBehavior behavior) => _internalDbCommand.ExecuteReader(behavior);
        public object ExecuteScalar() => _internalDbCommand.ExecuteScalar();
        public void Prepare() => _internalDbCommand.Prepare();

    }

    public string ConnectionString 
    { 
        get => _npgsqlConnection.ConnectionString;
        set => _npgsqlConnection.ConnectionString = value;
    }

    public int ConnectionTimeout => _npgsqlConnection.ConnectionTimeout;

    public string Database => _npgsqlConnection.Database;

    public ConnectionState State => _npgsqlConnection.State;

    public IDbTransaction BeginTransaction() => _npgsqlConnection.BeginTransaction();
    public IDbTransaction BeginTransaction(IsolationLevel il) => _npgsqlConnection.BeginTransaction(il);
    public void ChangeDatabase(string databaseName) => _npgsqlConnection.ChangeDatabase(databaseName);
    public void Close() => _npgsqlConnection.Close();
    /// <summary>
    /// Wrapping here makes the bracket stripping apply to every command created through this
    /// connection. Transactions are returned unwrapped.
    /// </summary>
    public IDbCommand CreateCommand() => new CommandWrapper(_npgsqlConnection.CreateCommand());
    public void Dispose() => _npgsqlConnection.Dispose();
    public void Open() => _npgsqlConnection.Open();
}
