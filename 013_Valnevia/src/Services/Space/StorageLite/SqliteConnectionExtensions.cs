namespace Valnevia.Services.Space.StorageLite
{
    using Microsoft.Data.Sqlite;

    public static class SqliteConnectionExtensions
    {
        public static void Pragma(this SqliteConnection connection, string pragmaText)
        {
            using var tagsChangesCmd = connection.CreateCommand();
            tagsChangesCmd.CommandText = $"PRAGMA {pragmaText};";
            tagsChangesCmd.ExecuteNonQuery();
        }
    }
}
