/*
 * Builds unexecuted SqliteCommand objects for the links table and turns query results back into
 * DbLink objects. The parameterized insert can be built once and reused:
 * CreateInsertCommandWithParams declares @from and @to, ApplyInsertParams fills them by position
 * for each link, and the trailing last_insert_rowid select lets the caller read the new row id
 * from the same command.
 */
using Microsoft.Data.Sqlite;
using System.Collections.Generic;

namespace Valnevia.Services.Space.StorageLite.Model
{
   internal static class DbLinkHelper
   {
      private const string TableName = "links";
      private const string Links_RowId = "link_id";
      private const string Links_FromId = "object_from_id";
      private const string Links_ToId = "object_to_id";

      private const string FromParam = "@from";
      private const string ToParam = "@to";

      public static SqliteCommand CreateInsertCommand(this DbLink link, SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // Values are inlined as quoted text, and link_id is not listed, so its value comes from
         // the table definition.
         cmd.CommandText =
            $"insert into {TableName} ({GetColumnNames()}) values ({GetValuesForInsert(link)});";

         return cmd;
      }

      public static SqliteCommand CreateSelectCommand(this DbLink link, SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();
         // From and To are longs, so they are inlined as plain numbers; select * returns every
         // column that ParseSelectCommandResult reads by name.
         cmd.CommandText = $"select * from {TableName} where {Links_FromId} = {link.From} and {Links_ToId} = {link.To}";
         return cmd;
      }

      public static SqliteCommand CreateSelectByLinkIdCommand(SqliteConnection connection, IEnumerable<int> linksIds)
      {
         var cmd = connection.CreateCommand();

         cmd.CommandText = $"select * from {TableName} where {Links_RowId} in {Helper.In(linksIds)}";

         return cmd;
      }

      public static SqliteCommand CreateInsertCommandWithParams(SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // https://www.sqlite.org/c3ref/last_insert_rowid.html
         var columnNames = GetColumnNames();
         cmd.CommandText =
            $"insert into {TableName} ({columnNames}) values ({FromParam}, {ToParam});" +
            $"SELECT last_insert_rowid()" +
            ";"; 

         cmd.Parameters.Add(FromParam, SqliteType.Integer);
         cmd.Parameters.Add(ToParam, SqliteType.Integer); 

         return cmd;
      }

      public static void ApplyInsertParams(SqliteCommand command, DbLink link)
      {
         // Positions 0 and 1 match the Add order in CreateInsertCommandWithParams, so this works
         // only on a command built there.
         command.Parameters[0].Value = link.From;
         command.Parameters[1].Value = link.To;
      }

      public static SqliteCommand CreateSelectCommand(SqliteConnection connection, bool isFrom, IEnumerable<int> objectsIds)
      {
         var cmd = connection.CreateCommand();
         // When isFrom is true this matches links whose from side is among the ids; when false,
         // links whose to side is.
         cmd.CommandText = $"select * from {TableName} where {(isFrom ? Links_FromId : Links_ToId)} in {Helper.In(objectsIds)}";

         return cmd;
      }

      public static SqliteCommand CreateDeleteCommand(SqliteConnection connection, IEnumerable<int> linksIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"delete from {TableName} where {Links_RowId} in {Helper.In(linksIds)}";
         return cmd;
      }

      public static IReadOnlyList<DbLink> ParseSelectCommandResult(SqliteDataReader reader)
      {
         var result = new List<DbLink>();

         while (reader.Read())
         {
            // The reader returns SQLite integers as Int64, so the casts are to long; a NULL column
            // would make a cast throw.
            var from = (long)reader[Links_FromId];
            var to = (long)reader[Links_ToId];

            var link = new DbLink(from, to)
            {
               Id = (long)reader[Links_RowId],
            };

            result.Add(link);
         }

         return result;
      }

      private static string GetColumnNames()
      {
         // This order must match the values in GetValuesForInsert and the @from, @to order of the
         // parameterized insert.
         return "object_from_id, object_to_id";
      }

      private static string GetValuesForInsert(DbLink link)
      {
         return $"'{link.From}', '{link.To}'";
      }
   }
}
