/*
 * Rebuilds the schema: one SQL batch drops the argument and command tables, then
 * CreateDatabaseTables recreates them, so every stored command and argument is lost.
 */
using Valnevia.Services.CommandStorage.DbContext;

namespace Valnevia.Services.CommandStorage.Migrations
{
    internal static class Migration1
    {
        public static void Run(DbDataContext dataContext)
        {
            using (var sqlCommand = dataContext.Connection.CreateCommand())
            {
                sqlCommand.CommandText = "DROP TABLE [COMMAND_ARGUMENTS];DROP TABLE [COMMANDS]";
                sqlCommand.ExecuteNonQuery();
            }
            dataContext.CreateDatabaseTables();
        }
    }
}
