using Microsoft.Extensions.Logging;
using Valnevia.Services.CommandStorage.DbContext;
using System;

namespace Valnevia.Services.CommandStorage.Migrations
{
    /// <summary>
    /// Миграции схемы БД.
    /// </summary>
    public class MigrationExecutor
    {
        private readonly DbDataContext _context;
        private readonly ILogger _logger;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="context">Контекст БД.</param>
        /// <param name="logger">Журнал событий.</param>
        public MigrationExecutor(
             DbDataContext context,
            ILogger logger)
        {
            _context = context ?? throw new ArgumentNullException();
            _logger = logger ?? throw new ArgumentNullException();
        }


        /// <summary>
        /// Выполняет миграции схемы БД.
        /// </summary>
        public void Migrate()
        {
            // [Valnevia-8108]
            // VALNEVIA 8.22.0.52 Далее версию схемы БД увеличивать нельзя, т.к. при установке версии 8.22.0.55 
            // (с увеличенностью версии БД) и последующей установке версии 8.22.0.52 миграция не запускается 
            // (так как версия БД==2, но в версии 8.22.0.52 схема БД еще имеет версию 1).
            // Будем считать, что версия 1 для Win-версии 8.22.0.52, 55 и 8.23:
            //  - Схема БД во всех Win-версиях одинакова и плавающих миграций после 8.22.0.52 не было
            //  - Реализованный алгоритм опеределения версии БД обеспечивает "будущую" совместимость 
            //    при дополнении схемы новыми сущностями и расширением существующих.
            if (!IsVersion1())
            {
                // Logged as critical because the migration discards all stored data.
                _logger.LogCritical(
                    "Требуется миграция БД хранилища команд c потерей данных");

                Migration1.Run(_context);

                // The user version is set only after the tables are recreated, so a failed
                // migration leaves it unchanged.
                SetUserVersion(1);

                _logger.LogCritical(
                    "Миграция БД хранилища команд завершена");
            }
        }

        private int GetUserVersion()
        {
            using var command = _context.Connection.CreateCommand();
            command.CommandText = "PRAGMA user_version";
            using var reader = command.ExecuteReader();
            reader.Read();
            // SQLite returns the user version as a 64-bit integer, hence the conversion.
            return Convert.ToInt32(reader.GetValue(0));
        }

        private void SetUserVersion(int version)
        {
            using var command = _context.Connection.CreateCommand();
            command.CommandText = $"PRAGMA user_version={version}";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The layout is decided by the declared type of the value column: TEXT means current,
        /// INTEGER means outdated.
        /// </summary>
        private bool IsVersion1()
        {
            using var command = _context.Connection.CreateCommand();
            command.CommandText = "PRAGMA table_info(COMMAND_ARGUMENTS);";
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var name = reader["name"];
                var type = reader["type"];
                // Column names are compared case-insensitively because SQLite identifiers are
                // case-insensitive.
                if (string.Compare(name as string, "command_argument_value", true) == 0)
                {
                    switch (type as string)
                    {
                        case "TEXT":
                            return true;
                        case "INTEGER":
                            return false;
                        default:
                            // Any other declared type is treated as an unknown layout and stops
                            // the program rather than migrating.
                            throw new InvalidProgramException();
                    }
                }
            }

            // Also thrown when the arguments table or the value column is missing entirely.
            throw new InvalidProgramException();
        }
    }
}
