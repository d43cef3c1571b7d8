using Microsoft.Extensions.Logging;
using Valnevia.Data.Storage.Interfaces;
using Valnevia.Services.CommandStorage.DbContext;
using Valnevia.Services.CommandStorage.Migrations;
using System;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Реализация хранилища команд с сохранением в базе данных.
    /// </summary>
    public class DbCommandStorage : ICommandStorage
    {
        /// <summary>
        /// Идентификатор провайдера СУБД SQLite.
        /// </summary>
        public const string SQLiteProvider = SQLiteDataContext.SqliteProviderId;

        /// <summary>
        /// Provider and connection string are kept rather than a connection, so every context gets
        /// its own fresh connection.
        /// </summary>
        private readonly string _providerName;

        private readonly string _connectionString;

        private readonly ILogger _logger;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="providerName">Идентификатор провайдера СУБД.</param>
        /// <param name="connectionString">Строка подключения.</param>
        /// <param name="logger">Журнал событий.</param>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="providerName"/> имеет значение <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="connectionString"/> имеет значение <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Параметр <paramref name="logger"/> имеет значение <see langword="null"/>.
        /// </exception>
        public DbCommandStorage(
            string providerName,
            string connectionString,
            ILogger logger)
        {
            _providerName = providerName ?? throw new ArgumentNullException(nameof(providerName));
            _connectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        #region ICustomStorage 

        /// <summary>
        /// Открывает новый контекст хранилища данных.
        /// Используйте оператор <see langword="using"/>, чтобы <see lang="контекст"/>
        /// всегда  корректно закрывался после работы.
        /// </summary>
        /// <returns>
        /// Контекст созданный с помощью хранилища данных.
        /// </returns>
        public DbCommandStorageContext OpenStorageContext()
        {
            // The caller owns the returned context and must dispose it to close the connection.
            return new DbCommandStorageContext(
                _providerName,
                _connectionString);
        }

        /// <summary>
        /// Explicit implementation so the interface returns the interface type while the class
        /// method returns the concrete context.
        /// </summary>
        ICommandStorageContext ICustomStorage<ICommandStorageContext>.OpenStorageContext()
        {
            return OpenStorageContext();
        }

        #endregion

        /// <summary>
        /// Миграция хранимых данных в соответствие с текущей версией типов и состава данных.
        /// </summary>
        /// <param name="context"> Контекст БД. </param>
        public void MigrateDatabase(DbDataContext context)
        {
            // Migration runs on a context supplied by the caller, not on one opened here, so the
            // caller controls connection lifetime.
            MigrationExecutor migrationExecutor = new MigrationExecutor(context, _logger);
            migrationExecutor.Migrate();
        }
    }
}
