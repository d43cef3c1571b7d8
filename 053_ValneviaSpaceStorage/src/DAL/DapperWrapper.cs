/*
 * Runs text queries, stored procedures and non-query commands through Dapper over one database
 * connection, with at most one shared transaction at a time. Each data call makes sure the
 * connection is open, reopening it if needed, then runs under a common lock with the current
 * transaction attached. Per-thread stopwatches split each call into time spent before execution
 * (lock wait and connection check) and time spent in SQL. Queries and procedure calls that take
 * longer than three seconds are logged as warnings. Disposing releases any held transaction and
 * closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;
using Dapper;
using Microsoft.Extensions.Logging;

namespace Valnevia.Space.Storage.DAL
{
    public class DapperWrapper : IOrmWrapper, IDisposable
    {
        /// <summary>
        /// Registers the two type handlers with Dapper's global mapper once, before the first
        /// instance is created, so every query maps those types the same way.
        /// </summary>
        static DapperWrapper()
        {
            SqlMapper.AddTypeHandler(new DateTimeHandler());
            SqlMapper.AddTypeHandler(new VariantHandler());
        }
        private readonly IDbConnection _connection;

        private readonly ILogger _logger;

        /// <summary>
        /// Null when no transaction is open; every data call passes it to Dapper, so statements
        /// join the transaction while it exists.
        /// </summary>
        private IDbTransaction _currentTransaction;

        /// <summary>
        /// Thread-local, so concurrent callers each read their own last timings through the two
        /// properties; each call restarts the watches rather than adding to them.
        /// </summary>
        private readonly ThreadLocal<Stopwatch> _inProcessingTime;
        private readonly ThreadLocal<Stopwatch> _inSqlTime;
        public TimeSpan ThreadLocalInProcessingTime => _inProcessingTime.Value.Elapsed;
        public TimeSpan ThreadLocalInSqlTime => _inSqlTime.Value.Elapsed;

        private readonly object _sync = new object();

        public DapperWrapper(IDbConnection connection, ILogger logger)
        {
            _connection = connection ?? throw new AssException("Подключение не создано");
            _logger = logger;
            _inProcessingTime = new ThreadLocal<Stopwatch>(() => new Stopwatch());
            _inSqlTime = new ThreadLocal<Stopwatch>(() => new Stopwatch());
        }

        public void OpenSession()
        {
            _connection.Open();
        }

        public void CloseSession()
        {
            CloseTransaction();
            if (_connection.State == ConnectionState.Open)
            {
                _connection.Close();
            }
        }

        /// <summary>
        /// Makes one attempt to open a connection that isn't open, and throws AssException if it
        /// still isn't open afterwards.
        /// </summary>
        private void CheckConnection()
        {
            if (_connection.State != ConnectionState.Open)
                OpenSession();

            if (_connection.State != ConnectionState.Open)
                throw new AssException("Db connect error!");
        }

        public void BeginTransaction()
        {
            lock (_sync)
            {
                CheckConnection();
                // Disposes any transaction still held, without committing it, because the field
                // can hold only one.
                CloseTransaction();
                _currentTransaction = _connection.BeginTransaction();
            }
        }

        private void CloseTransaction()
        {
            lock (_sync)
            {
                if (_currentTransaction == null)
                    return;

                _currentTransaction.Dispose();
                _currentTransaction = null;
            }
        }

        public void CommitTransaction()
        {
            lock (_sync)
            {
                if (_currentTransaction == null)
                    throw new AssException("Commit: Transaction not opened");

                _currentTransaction.Commit();
                // The lock is re-entrant, so calling CloseTransaction while holding it doesn't
                // block; clearing the field lets a later BeginTransaction or CloseSession skip it.
                CloseTransaction();
            }
        }

        public void RollbackTransaction()
        {
            lock (_sync)
            {
                if (_currentTransaction == null)
                    throw new AssException("Rollback: Transaction not opened");

                _currentTransaction.Rollback();
                CloseTransaction();
            }
        }

        public IEnumerable<T> Query<T>(string sql)
        {
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();

            lock (_sync)
            {
                CheckConnection();

                try
                {
                    // Stopping here means processing time covers the lock wait and the connection
                    // check, but not the SQL itself.
                    watchProcessing.Stop();

                    var watchSql = _inSqlTime.Value;
                    watchSql.Restart();

                    // Buffered mode reads all rows before the lock is released, so the returned
                    // sequence can be used afterwards; the command may run for up to 600 seconds.
                    var result = _connection.Query<T>(sql, null, _currentTransaction, true, commandTimeout: 600);

                    watchSql.Stop();

                    if (watchSql.ElapsedMilliseconds > 3000)
                    {
                        _logger.LogWarning("Время на обработку SQL-запроса превысило 3 секунды и заняло {0}. Содержимое запроса: {1}", watchSql.Elapsed, sql);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // The provider's message and the SQL text go into the AssException, so the log
                    // shows which statement failed; connection errors from CheckConnection are
                    // raised outside this try.
                    throw new AssException($"{ex.Message}: Exception on sql query: {sql}", ex);
                }
            }
        }

        /// <summary>
        /// Takes no lock and doesn't attach the current transaction, so the returned command isn't
        /// tied to it by this method.
        /// </summary>
        public IDbCommand CreateCommand()
        {
            CheckConnection();
            try
            {
                return _connection.CreateCommand();
            }
            catch (Exception ex)
            {
                throw new AssException("Exception in CreateCommand", ex);
            }
        }

        public IEnumerable<T> CallProc<T>(string storedProcName, object args)
        {
            var watchSql = _inSqlTime.Value;
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();

            lock (_sync)
            {
                CheckConnection();

                try
                {
                    watchProcessing.Stop();
                    watchSql.Restart();

                    var result = _connection.Query<T>(storedProcName, args, _currentTransaction, true, commandTimeout: 600, commandType: CommandType.StoredProcedure);

                    watchSql.Stop();

                    if (watchSql.ElapsedMilliseconds > 3000)
                    {
                        _logger.LogWarning("Время на вызов хранимой процедуры '{0}' превысило 3 секунды и заняло {1}. Аргумент: {2}", storedProcName, watchSql.Elapsed, args);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // Stops the SQL timer on failure as well, so this thread's timing reflects the
                    // failed call.
                    watchSql.Stop();
                    throw new AssException($"Exception in stored proc call {storedProcName}", ex);
                }
            }
        }

        public int Exec(string sql)
        {
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();

            var watchSql = _inSqlTime.Value;

            lock (_sync)
            {
                CheckConnection();
                try
                {
                    watchProcessing.Stop();
                    watchSql.Restart();

                    // Returns the affected-row count reported by the provider; this path logs no
                    // slow-call warning.
                    int result = _connection.Execute(sql, null, _currentTransaction, commandTimeout: 600);

                    watchSql.Stop();

                    return result;
                }
                catch (Exception ex)
                {
                    watchSql.Stop();
                    throw new AssException($"{ex.Message}: Exception on sql query: {sql} for connection {_connection.Database}", ex);
                }
            }
        }

        /// <summary>
        /// Goes through CloseSession, so any held transaction is released before the connection
        /// closes.
        /// </summary>
        public void Dispose()
        {
            CloseSession();
        }
    }
}
