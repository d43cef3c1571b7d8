/*
 * Builds unexecuted SqliteCommand objects for the objects table and turns query results back into
 * DbObject instances. Inserts come in two forms: a one-shot command with its values bound at
 * creation, and a reusable one whose three parameters are declared empty, filled per object by
 * ApplyInsertParams and followed by a last_insert_rowid select. Guids are written as their string
 * form and parsed back on read.
 */
using Microsoft.Data.Sqlite;
using Valnevia.Space.Storage;
using System.Collections.Generic;

namespace Valnevia.Services.Space.StorageLite.Model
{
   internal static class DbObjectHelper
   {
      public const string TableName = "objects";
      public const string Objects_Id = "object_id";
      public const string Objects_TypeId = "object_type_id";
      public const string Objects_ObjectName = "object_name";
      public const string Objects_Guid = "object_guid";

      public const string TypeIdParam = "@type_id";
      public const string NameParam = "@name";
      public const string GuidParam = "@guid"; 

      public static SqliteCommand CreateInsertCommand(this DbObject dbObject, SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         cmd.CommandText =
            $"insert into {TableName} ({GetColumnNamesWithoutRowId()}) values ({TypeIdParam}, {NameParam}, {GuidParam});";

         // A null name is stored as an empty string, and the guid is stored as text, which
         // ParseSelectCommand later parses back.
         cmd.Parameters.AddWithValue(TypeIdParam, dbObject.DefinitionId);
         cmd.Parameters.AddWithValue(NameParam, dbObject.Name ?? string.Empty);
         cmd.Parameters.AddWithValue(GuidParam, dbObject.Guid.ToString());

         return cmd;
      }

      public static SqliteCommand CreateInsertCommandWithParameters(SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // https://www.sqlite.org/c3ref/last_insert_rowid.html
         var columnNames = GetColumnNamesWithoutRowId();
         cmd.CommandText =
            $"insert into {TableName} ({columnNames}) values ({TypeIdParam}, {NameParam}, {GuidParam});" +
            $"SELECT last_insert_rowid()" +
            ";"; 

         cmd.Parameters.Add(TypeIdParam, SqliteType.Integer);
         cmd.Parameters.Add(NameParam, SqliteType.Text);
         cmd.Parameters.Add(GuidParam, SqliteType.Text);

         return cmd;
      }

      public static void ApplyInsertParams(SqliteCommand command, DbObject obj)
      {
         // Indexes 0 to 2 follow the Add order in CreateInsertCommandWithParameters, so only a
         // command built there fits.
         command.Parameters[0].Value = obj.DefinitionId;
         // As in CreateInsertCommand, a null name is replaced by an empty string here.
         command.Parameters[1].Value = obj.Name ?? string.Empty;
         command.Parameters[2].Value = obj.Guid.ToString();
      }

      public static SqliteCommand CreateUpdateObjectCommand(SqliteConnection connection, UpdateObjectArgs obj)
      {
         var cmd = connection.CreateCommand();
         // The new name is bound as a parameter, while the definition id and the object id are
         // inlined as quoted text.
         cmd.CommandText = $"update {TableName} " +
                           $"set {Objects_ObjectName}={"@new_name"}, {Objects_TypeId}='{obj.NewDefinitionId}' " +
                           $"where {Objects_Id}='{obj.Id}'";
         cmd.Parameters.AddWithValue("@new_name", obj.NewName);
         return cmd;
      }

      public static SqliteCommand CreateSelectCommand(SqliteConnection connection, IEnumerable<int> objectsIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"select * from {TableName} where {Objects_Id} in {Helper.In(objectsIds)}";
         return cmd;
      }

      public static SqliteCommand CreateSelectByTypesCommand(SqliteConnection connection, IEnumerable<int> typeIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"select * from {TableName} where {Objects_TypeId} in {Helper.In(typeIds)}";
         return cmd;
      }

      public static IReadOnlyList<DbObject> ParseSelectCommand(SqliteDataReader reader)
      {
         var result = new List<DbObject>();

         while (reader.Read())
         {
            // SQLite integers come back boxed as Int64, so each is unboxed as long before
            // narrowing to int; a direct int cast would throw.
            var rowId = (int)(long)reader[Objects_Id];
            var typeId = (int)(long)reader[Objects_TypeId];
            var name = (string)reader[Objects_ObjectName];
            var guid = (string)reader[Objects_Guid];

            // Guid.Parse throws FormatException if the stored text is not a guid, which stops the
            // whole read.
            result.Add(new DbObject(typeId, name, System.Guid.Parse(guid), rowId)); 
         }

         return result;
      }
      
      public static SqliteCommand CreateDeleteCommand(SqliteConnection connection, IEnumerable<int> objectsIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"delete from {TableName} where {Objects_Id} in {Helper.In(objectsIds)}";
         return cmd;
      }

      public static SqliteCommand CreateInsertRootUtilityObject(SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();
         // There is no column list, so the four values follow the table's column order; the row id
         // is fixed at -1 instead of being assigned.
         cmd.CommandText = $"insert into objects values (-1, -1, '__root_object_for_foreign_keys_supply__', '{System.Guid.Empty}')";
         return cmd;
      }

      private static string GetColumnNamesWithoutRowId()
      {
         // This order must match the three parameters in both insert commands and the indexes in
         // ApplyInsertParams.
         return "object_type_id, object_name, object_guid";
      }
   }
}
