using LinqToDB.Data;
using System;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text;

namespace Valnevia.Services.CommandStorage.DbContext
{
    /// <summary>
    /// Контекст базы данных.
    /// </summary>
    /// <seealso cref="LinqToDB.Data.DataConnection" />
    public abstract class DbDataContext : DataConnection
    {
        #region Public methods

        /// <summary>
        /// Создает новый объект обработки данных с указанием СУБД и строки подключения к БД 
        /// соответствующего провайдера.
        /// </summary>
        /// <param name="providerName">Имя провайдера (драйвера) доступа к данным.</param>
        /// <param name="connectionString">Строка подключения к данным.</param>
        /// <returns>
        /// Объект обработки данных конкретного провайдера (драйвера) доступа к данным.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Провайдер <paramref name="providerName"/> не поддерживается.
        /// </exception>
        public static DbDataContext Create(string providerName, string connectionString)
        {
            // The provider id match is exact and case-sensitive.
            if (providerName == SQLiteDataContext.SqliteProviderId)
            {
                return new SQLiteDataContext(connectionString);
            }
            else
            {
                throw new NotImplementedException("Не реализовано для " + providerName);
            }
        }

        /// <summary>
        /// Создает все структуры  в БД.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Не возможно прочитать бинарный ресурс SQL-запроса на создание структур.
        /// </exception>
        public virtual void CreateDatabaseTables()
        {
            var
                sqlCommandString = ReadSqlTemplateFromEmbeddedResource(SqlTemplateName);

            // The whole script runs as one command in a single transaction.
            using var transaction = BeginTransaction();
            try
            {
                using var cmd = CreateCommand();
                cmd.CommandText = sqlCommandString;
                cmd.ExecuteNonQuery();
                transaction.Commit();
            }
            catch (Exception)
            {
                // Errors are rolled back and swallowed, so a script that fails, for example
                // because tables already exist, leaves the schema as it was without reporting it.
                transaction.Rollback();
            }
        }

        /// <summary>
        /// Удаляет все структуры в БД.
        /// </summary>
        public abstract void DropDatabaseTables();

        #endregion

        #region Protected methods

        /// <summary>
        /// Создает новый объект обработки данных с указанием СУБД и строки подключения к БД 
        /// соответствующего провайдера.
        /// </summary>
        /// <param name="providerName"> Имя провайдера (драйвера) доступа к данным. </param>
        /// <param name="connectionString"> Строка подключения к данным. </param>
        protected DbDataContext(string providerName, string connectionString)
            : base(providerName, Environment.ExpandEnvironmentVariables(connectionString))
        {
        }

        /// <summary>
        /// Возвращает имя ресурса - SQL-шаблона для создания структур БД.
        /// </summary>
        /// <returns>Имя ресурса - SQL-шаблона  для создания структур БД.</returns>
        protected abstract string SqlTemplateName { get; }

        #endregion

        #region Private methods

        private static string ReadSqlTemplateFromEmbeddedResource(string sqlTemplateName)
        {
            var namespaceName = typeof(DbDataContext).GetTypeInfo().Assembly.GetName().Name;
            // The resource name is the assembly name plus the folder path, so the script must stay
            // embedded under DbContext/Scripts.
            var resourceName = $"{namespaceName}.DbContext.Scripts.{sqlTemplateName}";
            using Stream resourceStream = typeof(DbDataContext).GetTypeInfo().
                Assembly.
                GetManifestResourceStream(resourceName) ?? throw new InvalidOperationException();
            using StreamReader streamReader = new StreamReader(resourceStream, Encoding.ASCII);
            // The script is read as ASCII, so non-ASCII characters in it are not preserved.
            return streamReader.ReadToEnd();
        }
    }
    #endregion
}
