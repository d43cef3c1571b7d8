/*
 * Creates and lists SQL Server databases by building T-SQL text and passing it to the injected
 * IOrmWrapper, which runs every statement and query. CreateDatabase checks sys.databases through
 * IsDatabaseExist. It then runs CREATE DATABASE, the read-committed-snapshot switch and the
 * collation change, in that order, because both ALTER statements need the database to exist. Names
 * are escaped as a string literal for the lookup and as a bracketed identifier for the DDL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Space.Storage.DAL;

namespace Valnevia.Space.Storage.BLL
{
    public class DbAddressSpaceConfig : IAddressSpaceConfig
    {
        private readonly IOrmWrapper _dbWrapper;
        
        public DbAddressSpaceConfig(IOrmWrapper orm)
        {
            _dbWrapper = orm;
        }

        public void CreateDatabase(string dbName)
        {
            try
            {
                if (IsDatabaseExist(dbName))
                    throw new AssException("База уже существует:" + dbName);

                _dbWrapper.Exec(CreateDatabaseQuery(dbName));
                _dbWrapper.Exec(EnableReadCommitedSnapshot(dbName));
                _dbWrapper.Exec(SetCollation(dbName));
            }
            catch (Exception ex)
            {
                // The already-exists exception thrown inside this try is caught here as well.
                // Every failure therefore reaches the caller as one AssException that names the
                // database and keeps the original as its inner exception.
                throw new AssException($"Ошибка создания базы {dbName}:{ex.Message}", ex);
            }
        }

        /// <summary>
        /// Проверка, существует ли база данных
        /// </summary>
        /// <param name="dbName">Имя базы</param>
        /// <returns>Возвращает <c>true</c> если база с указанным именем существует, иначе <c>false</c></returns>
        public bool IsDatabaseExist(string dbName) 
        {
            string logInDBquery = $"select name from [sys].[databases] where name='{EscapeLiteral(dbName)}'";

            var result = _dbWrapper.Query<string>(logInDBquery);
            // A null result from the wrapper counts as not found.
            return result != null && result.Any();
        }

        /// <summary>
        /// Список всех баз на сервере
        /// </summary>
        public IEnumerable<string> DatabasesList() 
        {
            return _dbWrapper.Query<string>("select name from [sys].[databases]");
        }

        private string CreateDatabaseQuery(string dbName)
        {
            return $"CREATE DATABASE {QuoteIdentifier(dbName)}";
        }

        private string EnableReadCommitedSnapshot(string dbName)
        {
            return $"ALTER DATABASE {QuoteIdentifier(dbName)} SET READ_COMMITTED_SNAPSHOT ON WITH NO_WAIT";
        }

        private string SetCollation(string dbName)
        {
            return $"ALTER DATABASE {QuoteIdentifier(dbName)} COLLATE Cyrillic_General_CI_AS";
        }

        /// <summary>
        /// Doubles each single quote so the name cannot end the literal early; for example, a'b
        /// becomes a''b.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in brackets and doubles each closing bracket; for example, a]b becomes
        /// [a]]b].
        /// </summary>
        private static string QuoteIdentifier(string value)
        {
            return "[" + value?.Replace("]", "]]") + "]";
        }
    }
}
