using LinqToDB;
using Valnevia.Data.Storage.Interfaces.Context;
using Valnevia.Services.CommandStorage.DbContext;
using Valnevia.Services.CommandStorage.Repositories;
using Valnevia.Services.CommandStorage.Repositories.Commands;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Реализует контекст хранилища данных базы команд разделов.
    /// </summary>
    public class DbCommandStorageContext : ICommandStorageContext
    {
        private bool _disposedValue;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="providerName"> Имя провайдера СУБД. </param>
        /// <param name="connectionString"> Строка подключения. </param>
        public DbCommandStorageContext(
            string providerName,
            string connectionString)
        {
            // Throws NotImplementedException for any provider other than SQLite.
            Context = DbDataContext.Create(providerName, connectionString);
        }

        /// <summary>
        /// Освобождает ресурсы оперативной памяти, занятые базой данных.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Репозиторий создания и контроля команд для объектов СВБД.
        /// </summary>
        public RepositoryBase<Command> Commands => GetRepositoryInternal<Command>();

        /// <summary>
        /// Создает структры существующие в хранилище данных.
        /// </summary>
        public void CreateStorage()
        {
            // Runs the embedded creation script; failures inside the script are rolled back and
            // swallowed by the data context.
            Context.CreateDatabaseTables();
        }

        /// <summary>
        /// Удаляет все структуры  существующие в хранилище данных.
        /// </summary>
        public void DeleteStorage()
        {
            // For SQLite this closes the connection and deletes the database file, so the context
            // is unusable afterwards.
            Context.DropDatabaseTables();
        }

        /// <inheritdoc/>
        public IRepository<TItem> GetRepository<TItem>()
           where TItem : class, new()
        {
            // A new repository instance is created on every call; repositories hold no state
            // besides the data context.
            return RepositoriesFactory.GetRepository<TItem>(this);
        }

        /// <summary>
        /// Контекст данных.
        /// </summary>
        public DbDataContext Context { get; }

        /// <summary>
        /// Диспозит объекта.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against double disposal of the data context.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    Context?.Dispose();
                }
                _disposedValue = true;
            }
        }

        private RepositoryBase<TItem> GetRepositoryInternal<TItem>()
           where TItem : class, new()
        {
            // The cast holds because the factory builds repositories that derive from
            // RepositoryBase.
            return(RepositoryBase<TItem>)RepositoriesFactory.GetRepository<TItem>(this);
        }
    }
}
