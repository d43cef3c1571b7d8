using Microsoft.Data.Sqlite;
using System;
using System.IO;

namespace Valnevia.Services.CommandStorage.DbContext
{
    /// <summary>
    /// Объект обработки данных провайдера SQLite.
    /// </summary>
    public class SQLiteDataContext : DbDataContext
    {
        #region Constants

        /// <summary>
        /// Идентификатор провайдера СУБД SQLite.
        /// </summary>
        public const string SqliteProviderId = "SQLite";

        /// <summary>
        /// Name of the embedded SQL script used to create the SQLite schema.
        /// </summary>
        private const string SqliteTemplateName = "CreateDB_SQLite.sql";

        #endregion

        #region Fields

        private readonly string _dbFilePath;
        private readonly bool _inMemoryMode;

        #endregion

        #region Public constructor
        
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="connectionString">Строка подключения.</param>
        public SQLiteDataContext(string connectionString)
            : base(SqliteProviderId, connectionString)
        {
            // Reads the connection string after environment variable expansion done by the base
            // constructor.
            var conStringBuilder = new SqliteConnectionStringBuilder(ConnectionString);
            _dbFilePath = conStringBuilder.DataSource;
            // In memory mode there is no file, so directory creation and file deletion have
            // nothing to act on.
            _inMemoryMode = conStringBuilder.Mode == SqliteOpenMode.Memory;
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Создает все структуры  в БД.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Не возможно прочитать бинарный ресурс SQL-запроса на создание структур.
        /// </exception>
        public override void CreateDatabaseTables()
        {
            // Создаем каталог для файла БД, если его еще нет
            if (!_inMemoryMode && !File.Exists(_dbFilePath))
            {
                // SQLite creates the file but not missing directories, so the folder is made
                // first.
                var dir = Path.GetDirectoryName(_dbFilePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }

            base.CreateDatabaseTables();
        }

        /// <summary>
        /// Удаляет все структуры в БД.
        /// </summary>
        public override void DropDatabaseTables()
        {
            // The connection is closed so the file is not held open when it is deleted.
            Connection.Close();

            if (File.Exists(_dbFilePath))
            {
                // Deleting the file removes all data and schema at once.
                File.Delete(_dbFilePath);
            }
        }
        #endregion

        #region Protected properties

        protected override string SqlTemplateName => SqliteTemplateName;
        #endregion

    }
}
