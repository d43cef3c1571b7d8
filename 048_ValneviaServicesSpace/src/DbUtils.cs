/*
 * Builds, recognizes and opens database connections for SQLite, PostgreSQL and SQL Server, and
 * creates, inspects and counts rows in SQL Server databases. File paths ending in ".db" become
 * read-only SQLite strings, and other paths become LocalDB strings that attach the file.
 * CreateConnection picks the provider by trying the SQLite, Npgsql and SqlClient string builders
 * in turn. The SQL Server maintenance methods build their statements with QuoteSqlIdentifier and
 * EscapeSqlLiteral. GetTotalRowCount reads the tables in TableNames order.
 */
using System;
using System.Linq;
using Valnevia.Services.Space.Connections;

namespace Valnevia.Services.Space
{
    public static class DbUtils
    {
         /// <summary>
         /// Default LocalDB instance, used by the LocalDB connection string and as the default
         /// instance name for CreateSqlLocalDb and IsLocalDbInstalled.
         /// </summary>
         public const string LocalDbDataSource = @"(LocalDB)\MSSQLLocalDB";

        
        public static bool TryParseConnectionString<TBuilder>(string connectionString, out TBuilder builder) where TBuilder : System.Data.Common.DbConnectionStringBuilder, new()
        {
            // On failure the caller gets default(TBuilder), which is null because TBuilder is a
            // class.
            builder = default;
            try
            {
                // Assigning ConnectionString makes the builder parse the string, and it throws on
                // malformed text or keywords it does not know. That exception is what tells the
                // providers apart.
                builder = new TBuilder() { ConnectionString = connectionString };
                return true;
            }
            catch (Exception e)
            {
            }
            return false;
        }

        /// <summary>
        /// Пытается создать и вернуть соединение с БД используя строку подключения (не обязательно для текущей БД)
        /// </summary>
        public static System.Data.IDbConnection? CreateConnection(string connectionString)
        {
            // A string that parses as SQLite with ".db" in its data source goes to SQLite before the other parsers run.
            // Npgsql is tried before SqlClient, so a string both builders accept opens as
            // PostgreSQL.
            if (TryParseConnectionString(connectionString, out Microsoft.Data.Sqlite.SqliteConnectionStringBuilder sqlite) && sqlite.DataSource.Contains(".db"))
            {
                // The SQLite connection is returned unopened, using the caller's original string.
                return new Microsoft.Data.Sqlite.SqliteConnection(connectionString);
            }
            else if (TryParseConnectionString(connectionString, out Npgsql.NpgsqlConnectionStringBuilder npg))
            {
                // PostgreSQL strings are returned wrapped in PostgreSqlDbConnectionWrapper rather
                // than as a raw Npgsql connection.
                return new PostgreSqlDbConnectionWrapper(connectionString);
            }
            else
            if (TryParseConnectionString(connectionString, out Microsoft.Data.SqlClient.SqlConnectionStringBuilder sqlBuilder))
            {
                return new Microsoft.Data.SqlClient.SqlConnection(connectionString);
            }
            else
                throw new ArgumentException("Строка подключения не распознана", "connectionString");
        }

        /// <summary>
        /// The choice rests only on the ".db" suffix. For example, "data.db" gives a read-only
        /// SQLite string, while "data.mdf" gives a LocalDB string that attaches that file.
        /// </summary>
        public static string? CreateConnectionString(string dbPath)
        {
            if (dbPath.EndsWith(".db"))
            {
                return new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder()
                {
                    DataSource = dbPath,
                    Mode = Microsoft.Data.Sqlite.SqliteOpenMode.ReadOnly
                }.ConnectionString;
            }
            else
                return CreateLocalDbConnectionString(dbPath);
        }

        /// <summary>
        /// Uses Windows integrated authentication against the default LocalDB instance and attaches
        /// dbPath as the database file. The 90-second timeout leaves room for LocalDB to start the
        /// instance on first use.
        /// </summary>
        static string CreateLocalDbConnectionString(string dbPath)
        {
            var builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
            builder.IntegratedSecurity = true;
            builder.DataSource = LocalDbDataSource;
            builder.AttachDBFilename = dbPath;
            builder.ConnectTimeout = 90;

            return builder.ConnectionString;
        }


        /// <summary>
        /// Создаёт строку подключения к MS SQL
        /// </summary>
        /// <param name="host">Хост и, возможно, порт сервера</param>
        /// <param name="user">Имя пользователя. Если не указано, используется интегрированная аутентификация</param>
        /// <param name="password">Пароль</param>
        /// <param name="database">Имя базы данных</param>
        public static string CreateSqlConnectionString(string host, string? user = null, string? password = null, string database = null)
        {
            Microsoft.Data.SqlClient.SqlConnectionStringBuilder sb = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
            sb.ConnectTimeout = 60;
            sb.DataSource = host;

            // A null or empty user switches to integrated security, so any password given is then
            // ignored.
            if (string.IsNullOrEmpty(user))
            {
                sb.IntegratedSecurity = true;
            }
            else
            {
                sb.IntegratedSecurity = false;
                sb.UserID = user;
                sb.Password = password;
            }
          

            // Without a database name no Initial Catalog is written, so the server's default
            // database for the login is used.
            if (!string.IsNullOrEmpty(database))
            {
                sb.InitialCatalog = database;
            }

            return sb.ConnectionString;
        }

        /// <summary>
        /// Создаёт конект по пути к БД
        /// </summary>
        public static System.Data.IDbConnection CreateConnectionByDbPath(string dbPath)
        {
            // The SQLite string built for a ".db" path has a Data Source ending in ".db", so
            // CreateConnection takes its SQLite branch. Other paths skip the parsers and open the
            // LocalDB string directly with SqlClient.
            if(dbPath.EndsWith(".db"))
            {
                return CreateConnection(CreateConnectionString(dbPath));
            }
            else
            {
                return new Microsoft.Data.SqlClient.SqlConnection(CreateConnectionString(dbPath));
            }
        }



        /// <summary>
        /// Получение пути к файлу базы данных из строки подключения
        /// </summary>
        /// <param name="_connectionString"> Строка подключения (строго с выражением data source=...) </param>
        /// <returns> Путь к базе данных (без лишних пробелов) </returns>
        public static string GetDatabasePath(string _connectionString)
        {
            // Null, empty or blank input gives an empty string rather than an exception.
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                return string.Empty;
            }

            //разделяем на переменные
            string dataSource = _connectionString.Split(';').Select(s => s.Trim()).FirstOrDefault(s => s.ToLower().StartsWith("data source"));
            // The key match is a case-insensitive prefix on "data source", so "DataSource=..."
            // without the space is not found and the result is empty.
            if (string.IsNullOrEmpty(dataSource))
            {
                return string.Empty;
            }

            //отделяем значение переменной
            string[] parts = dataSource.Split('=');
            if (parts.Length < 2)
            {
                return string.Empty;
            }
            //убираем лишнее из пути
            return parts[1].Trim(new[] { ' ', '\"', '\'' });
        }

        //Имена таблиц в БД
        //Порядок имен важен!!
        static readonly string[] TableNames = { "DicEnums", "Enums", "DicProperty", "DicObject", "RelPropertyObject", "RelObjects", "Object", "Property" };


        /// <summary>
        /// The table name is wrapped in square brackets. Any failure, such as a missing table,
        /// counts as 0 rows instead of throwing.
        /// </summary>
        static int GetRowCount(string tableName, System.Data.IDbConnection connection)
        {
            int count = 0;
            string sql = "SELECT Count(*) FROM [" + tableName + "]";
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                try
                {
                    count = Convert.ToInt32(command.ExecuteScalar());
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
            return count;
        }

        /// <summary>
        /// Closing brackets are doubled so the name stays one identifier. For example, "a]b"
        /// becomes "[a]]b]" and null becomes "[]".
        /// </summary>
        static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes for use inside a '...' literal. For example, "O'Neil" becomes
        /// "O''Neil".
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Switches the database to SIMPLE recovery on an already open connection. Errors, for
        /// example insufficient rights, are swallowed, so the caller gets no signal of failure.
        /// </summary>
        public static void SetSqlRecoveryModel(string dbName, Microsoft.Data.SqlClient.SqlConnection connection)
        {
            using (var command = new Microsoft.Data.SqlClient.SqlCommand($"ALTER DATABASE {QuoteSqlIdentifier(dbName)} SET RECOVERY SIMPLE", connection))
            {
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                   
                }
            }
        }

        //Возвращает общее кол-во записей во всех таблицах БД
        public static int GetTotalRowCount(System.Data.IDbConnection connection, out int dicsRowCount)
        {
            int count = 0;
            dicsRowCount = 0;
            // With eight names, Length - 3 is index 5 ("RelObjects"), so dicsRowCount holds the
            // total of the first six tables. The loop then continues adding "Object" and
            // "Property" into the overall count. Reordering TableNames changes which tables count
            // as dictionaries.
            for (int i = 0; i < TableNames.Length; ++i)
            {
                count += GetRowCount(TableNames[i], connection);
                if (i == TableNames.Length - 3)
                    dicsRowCount = count; //Отдельно вернем кол-во записей в справочниках
            }

            return count;
        }

        /// <summary>
        /// Этот метод нужен по скольку для MS SQl мы проверяем именно наличие таблиц, в отличие от SQLite
        /// </summary>
        public static bool CheckSqlOpcTables(Microsoft.Data.SqlClient.SqlConnection connection)
        {
            //Пробуем открыть соединение
            try
            {
                // The method opens the caller's connection itself, so it must be passed closed,
                // and it leaves the connection open on return.
                connection.Open();
            }
            catch(Exception e) 
            {
                //!!!ВНИМАНИЕ, если ошибка при открытии соединения то выдаём что бд не существует по скольку обратный результат может перезаписать бд!!!
                return true;
            }

            // The database name to check comes from the Initial Catalog of the connection's own
            // string.
            Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder(connection.ConnectionString);

            bool exists = true;
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM sys.databases WHERE name = @name";
                // The name goes in as a parameter, so no quoting is needed here. If sys.databases
                // has no matching row, the method returns false without checking tables.
                command.Parameters.AddWithValue("@name", builder.InitialCatalog);
                using (Microsoft.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    if (!reader.Read())
                    {
                        // Если первичная проверка отрицательная, то Бд нет
                        return false;
                    }
                // The same command object is reused for the table check, which takes no
                // parameters.
                command.Parameters.Clear();

                // OBJECT_ID with type 'U' returns NULL when no user table dbo.DicProperty exists.
                // Only that one table is checked as the marker for the schema.
                command.CommandText = "SELECT OBJECT_ID(N'dbo.DicProperty', N'U')";
               
                using (Microsoft.Data.SqlClient.SqlDataReader readerr = command.ExecuteReader())
                {
                    try
                    {
                        //Если результат пустой - таблицы нет
                        if (!(readerr.Read()) || readerr.GetValue(0) == DBNull.Value)
                        {
                            exists = false;
                        }

                    }
                    catch (Exception e)
                    {
                    }
                }
            }


            return exists;
        }

        
        /// <summary>
        /// Unlike CreateSqlLocalDb, any error from DROP DATABASE reaches the caller here. The
        /// connection must already be open.
        /// </summary>
        public static void DropDatabase(System.Data.Common.DbConnection connection, string dbName)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "DROP DATABASE " + QuoteSqlIdentifier(dbName);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Пытается создать файл БД по указанному пути
        /// </summary>
        public static void CreateSqlLocalDb(string localDbPath, string dbName, string localDbInstanceName = LocalDbDataSource)
        {
            // Connects to the instance with no catalog. Pooling is off so that disposing really
            // closes the session.
            Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
            builder.IntegratedSecurity = true;
            builder.DataSource = localDbInstanceName;
            builder.ConnectTimeout = 45;
            builder.Pooling = false;

            using (var connection = new Microsoft.Data.SqlClient.SqlConnection(builder.ConnectionString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception e)
                {
                    // A second open attempt follows any first failure, and if it also fails the
                    // exception reaches the caller.
                    connection.Open();
                }

                using (var command = connection.CreateCommand())
                {
                    //Дропаем БД
                    command.CommandText = "DROP DATABASE " + QuoteSqlIdentifier(dbName);
                    try
                    {
                        // Dropping a database that does not exist throws, and that error is
                        // ignored so creation can proceed either way.
                        command.ExecuteNonQuery();
                    }
                    catch { }
                    // Path.Combine with one argument returns it unchanged, so the log file name is
                    // looked up relative to the current directory.
                    string filename = System.IO.Path.Combine($"{dbName}_log.ldf");
                    if (System.IO.File.Exists(filename))
                    {
                        System.IO.File.Delete(filename);
                    }

                    //Создаём БД
                    command.CommandText = $"CREATE DATABASE {QuoteSqlIdentifier(dbName)} ON (NAME='{EscapeSqlLiteral(dbName)}', FILENAME='{EscapeSqlLiteral(localDbPath)}')";
                    command.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Проверяет установлен ли локальный экземпляр БД MS SQL
        /// </summary>
        public static bool IsLocalDbInstalled(string localDbInstanceName = LocalDbDataSource)
        {
            // Reports installation by trying to connect to the instance: any failure within the
            // 25-second timeout, whatever its cause, yields false.
            Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
            builder.IntegratedSecurity = true;
            builder.DataSource = localDbInstanceName;
            builder.ConnectTimeout = 25;
            builder.Pooling = false;

            using (var connection = new Microsoft.Data.SqlClient.SqlConnection(builder.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }
    }
}
