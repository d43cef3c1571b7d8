/*
 * Runs database work against SQLite, either on a fresh connection per call or, while a global
 * transaction is open, on one shared connection whose transaction spans many calls. The Begin,
 * Commit and Rollback methods keep a nesting counter under a lock, so only the outermost Begin
 * opens the shared connection, and only the call that brings the counter back to zero ends it. The
 * Run methods read the volatile flag, then check it again under the same lock before they use the
 * shared connection, so callbacks on that connection run one at a time. CreateBackup copies the
 * database to a file and can redirect all later connections to that copy.
 */
using System;
using Microsoft.Data.Sqlite;

namespace Valnevia.Services.Space.StorageLite
{
   using Microsoft.Extensions.Logging;

   internal class DbTransactor
   {
      /// <summary>
      /// Guards the global-transaction fields; callbacks on the shared connection also run while
      /// holding it, so other threads wait until those callbacks return.
      /// </summary>
      private readonly object _lock = new object();

      private readonly ILogger _logger;

      /// <summary>
      /// Not readonly because CreateBackup can replace it, after which every new connection opens
      /// the backup file.
      /// </summary>
      private DbConnectionCreator _connectionCreator;

      /// <summary>
      /// Read without the lock as a fast path; volatile so that a change made under the lock by
      /// another thread is seen here.
      /// </summary>
      private volatile bool _useGlobalTransaction;
      private SqliteConnection _connectionForGlobalTransaction;
      private SqliteTransaction _globalTransaction;
      /// <summary>
      /// Nesting depth: 1 after the outermost Begin, and each further Begin adds one.
      /// </summary>
      private int _recursiveLevelOfGlobalTransaction;

      public DbTransactor(DbConnectionCreator connectionCreator, ILogger logger)
      {
         _logger = logger ?? throw new ArgumentNullException(nameof(logger));

         _connectionCreator = connectionCreator ?? throw new ArgumentNullException();

         _useGlobalTransaction = false;
      }

      public void RunOnTransaction(Action<SqliteConnection> insertOrUpdate)
      {

         if (_useGlobalTransaction)
         {
            // The second check covers a global transaction that ended between the unlocked read
            // and taking the lock; control then falls through to a per-call connection.
            lock (_lock)
            {
               if (_useGlobalTransaction)
               {
                  if (_connectionForGlobalTransaction == null)
                     throw new InvalidOperationException("Не создано подключение для глобальной транзакции");

                  // No commit here: the work joins the global transaction and is kept or undone
                  // only when the counter returns to zero.
                  insertOrUpdate(_connectionForGlobalTransaction);
                  return;
               }
            }
         }

         using (var connection = _connectionCreator.Create())
         using (var transaction = connection.BeginTransaction())
         {
            try
            {
               insertOrUpdate(connection);
               transaction.Commit();
            }
            catch
            {
               // Any exception from the callback or from Commit causes a rollback and is rethrown
               // unchanged; the using blocks then dispose the transaction and the connection.
               transaction.Rollback();
               throw;
            }
         }
      }

      public void RunWithoutTransaction(Action<SqliteConnection> select)
      {
         if (_useGlobalTransaction)
         {
            lock (_lock)
            {
               if (_useGlobalTransaction)
               {
                  if (_connectionForGlobalTransaction == null)
                     throw new InvalidOperationException("Не создано подключение для глобальной транзакции");

                  select(_connectionForGlobalTransaction);
                  return;
               }
            }
         }

         using (var connection = _connectionCreator.Create())
         {
            select(connection);
         }
      }

      public T RunWithoutTransaction<T>(Func<SqliteConnection, T> select)
      {
         if (_useGlobalTransaction)
         {
            lock (_lock)
            {
               if (_useGlobalTransaction)
               {
                  if (_connectionForGlobalTransaction == null)
                     throw new InvalidOperationException("Не создано подключение для глобальной транзакции");

                  return select(_connectionForGlobalTransaction);
               }
            }
         }

         using (var connection = _connectionCreator.Create())
         {
            return select(connection);
         }
      }

      public void CreateBackup(string pathToBackupFile, bool switchToNewConnection)
      {
         // Checked without the lock; the backup is refused whenever the shared connection exists,
         // at any nesting level.
         if (_connectionForGlobalTransaction != null)
            throw new InvalidOperationException("Невозможно выполнить сохранение, т.к. существует глобальная транзакция");

         using (var source = _connectionCreator.Create())
         using (var destination = DbConnectionCreator.Create(pathToBackupFile))
         {
            destination.Open();
            source.BackupDatabase(destination);
            destination.Close();

            if (switchToNewConnection)
            {
               source.Close();
               // From here on, every per-call and global connection is created for the backup file
               // instead of the original.
               _connectionCreator = new DbConnectionCreator(pathToBackupFile);
            }
         }
      }

      public void BeginGlobalTransaction()
      {
         lock (_lock)
         {
            // A set flag with a zero or negative counter means the state is inconsistent, so
            // nesting cannot continue.
            if (_useGlobalTransaction && _recursiveLevelOfGlobalTransaction <= 0)
               throw new InvalidProgramException("Ошибка в логике программиста");

            _recursiveLevelOfGlobalTransaction++;
            _logger.LogTrace("StorageLite. Старт глобальной транзакции. Level={0}", _recursiveLevelOfGlobalTransaction);

            // Завершать транзакцию будем когда поднялись обратно до нулевого уровня
            if (_recursiveLevelOfGlobalTransaction > 1)
               return;

            _connectionForGlobalTransaction?.Close();
            try
            {
               _connectionForGlobalTransaction = _connectionCreator.Create();
               _globalTransaction = _connectionForGlobalTransaction.BeginTransaction();
            }
            catch
            {
               // Undoes this Begin completely: the connection is released and the counter is
               // lowered again, so the flag stays false and a later Begin can try again.
               _connectionForGlobalTransaction?.Dispose();
               _connectionForGlobalTransaction = null;
               _recursiveLevelOfGlobalTransaction--;
               throw;
            }
            // Set last, after the connection and transaction exist, so no caller sees the flag
            // without a usable connection.
            _useGlobalTransaction = true;
         }
      }

      public void CommitGlobalTransaction()
      {
         lock (_lock)
         {
            _logger.LogTrace($"StorageLite. Коммит глобальной транзакции. Level={_recursiveLevelOfGlobalTransaction}");

            if (!_useGlobalTransaction && _recursiveLevelOfGlobalTransaction <= 0)
               throw new InvalidOperationException("Попытка закоммитить несуществующую глобальную транзакцию");

            // Example: Begin, Begin gives level 2; the first Commit drops it to 1 and returns, and
            // the second drops it to 0 and commits.
            _recursiveLevelOfGlobalTransaction--;

            // Фиксируем только когда поднялись обратно до нулевого уровня
            if (_recursiveLevelOfGlobalTransaction > 0)
               return;

            if (_globalTransaction == null)
               throw new InvalidOperationException("Не создана глобальная транзакция для её commit'a");

            try
            {
               _globalTransaction.Commit();
            }
            finally
            {
               // This cleanup runs even if Commit throws, so a failed Commit still leaves the
               // transactor using per-call connections.
               _globalTransaction.Dispose();
               _globalTransaction = null;
               _connectionForGlobalTransaction?.Dispose();
               _connectionForGlobalTransaction = null;
               _useGlobalTransaction = false;
            }
         }
      }

      public void RollbackGlobalTransaction()
      {
         lock (_lock)
         {
            _logger.LogTrace($"StorageLite. Откат глобальной транзакции. Level={_recursiveLevelOfGlobalTransaction}");

            if (!_useGlobalTransaction && _recursiveLevelOfGlobalTransaction <= 0)
               throw new InvalidOperationException("Попытка откатить несуществующую глобальную транзакцию");

            // An inner Rollback only lowers the counter; for Begin, Begin, Rollback, Commit the
            // final Commit reaches zero and commits everything.
            _recursiveLevelOfGlobalTransaction--;

            // Откатываем только когда поднялись обратно до нулевого уровня
            if (_recursiveLevelOfGlobalTransaction > 0)
               return;

            if (_globalTransaction == null)
               throw new InvalidOperationException("Не создана глобальная транзакция для её rollback'a");

            _globalTransaction.Rollback();
            _globalTransaction.Dispose();
            _globalTransaction = null;
            _connectionForGlobalTransaction?.Dispose();
            _connectionForGlobalTransaction = null;
            _useGlobalTransaction = false;
         }
      }
   }
}
