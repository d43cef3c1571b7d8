/*
 * Detects and upgrades the SQLite schema on an open connection. IsDbExsit reports whether the
 * objects table exists, IsNeedMigrate reports whether the index links_indexes is still present,
 * and MigrateFromVer1ToVer2 rebuilds the links and properties tables. Each rebuild creates a new
 * table whose foreign keys to objects use ON DELETE CASCADE, copies the rows across, drops the old
 * table, renames the new one and adds indexes. Dropping the old links table also drops
 * links_indexes, so IsNeedMigrate returns false after the migration.
 */
using Microsoft.Data.Sqlite;

using System;

namespace Valnevia.Services.Space.StorageLite
{
  /// <summary> Методы уровня сохранения информации в БД </summary>
  internal static class DbMigrator
  {
    /// <summary> Проверка наличия БД </summary>
    /// <param name="connection"></param>
    public static bool IsDbExsit(SqliteConnection connection)
    {
      // count(*) is 0 when the schema has no table named objects, so a new, empty database file
      // gives false.
      var query = "SELECT count(*) FROM sqlite_master WHERE type='table' and name='objects';";
      using SqliteCommand command = connection.CreateCommand();
      command.CommandText = query;
      return Convert.ToInt64(command.ExecuteScalar()) > 0;
    }

    public static bool IsNeedMigrate(SqliteConnection connection)
    {
      // index_info returns one row per indexed column, and no rows when no index of that name
      // exists.
      var query = "PRAGMA index_info(links_indexes);";
      using SqliteCommand command = connection.CreateCommand();
      command.CommandText = query;
      using SqliteDataReader reader = command.ExecuteReader();

      return reader.HasRows;
    }

    public static void MigrateFromVer1ToVer2(SqliteConnection connection)
    {
      // Each step rebuilds a separate table, links first and then properties.
      MigrateFromVer1ToVer2_LinksTable(connection);
      MigrateFromVer1ToVer2_PropertiesTable(connection);
    }

    private static void MigrateFromVer1ToVer2_LinksTable(SqliteConnection connection)
    {
      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText ="CREATE TABLE if not exists \"links_new\" ( `link_id` INTEGER PRIMARY KEY, `object_from_id` INTEGER NOT NULL,  `object_to_id` INTEGER NOT NULL,  FOREIGN KEY(`object_from_id`) REFERENCES `objects`(`object_id`) ON DELETE CASCADE, FOREIGN KEY(`object_to_id`) REFERENCES `objects`(`object_id`) ON DELETE CASCADE )";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        // select * matches columns by position, so the old links table must have the same three
        // columns in the same order.
        command.CommandText = "insert into links_new select * from links";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        // The rows are copied before this drop, so no data is lost, and the drop frees the name
        // links for the rename below.
        command.CommandText = "drop table links";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "alter table links_new rename to links";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "CREATE INDEX if not exists  `links_from_index` ON `links` ( `object_from_id` ); CREATE INDEX if not exists  `links_to_index` ON `links` ( `object_to_id` )";
        command.ExecuteNonQuery();
      }
    }

    private static void MigrateFromVer1ToVer2_PropertiesTable(SqliteConnection connection)
    {
      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "CREATE TABLE if not exists \"properties_new\" ( `id` INTEGER PRIMARY KEY, `property_type_id` INTEGER NOT NULL, `object_owner_id` INTEGER NOT NULL, `property_value` BLOB, `time_stamp` TEXT NOT NULL, `quality` INTEGER NOT NULL, `property_value_type` INTEGER NOT NULL, FOREIGN KEY(`object_owner_id`) REFERENCES `objects`(`object_id`) ON DELETE CASCADE )";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        // As with links, the old properties table must have exactly these seven columns in this
        // order.
        command.CommandText = "insert into properties_new select * from properties";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "drop table properties";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "alter table properties_new rename to properties";
        command.ExecuteNonQuery();
      }

      using (SqliteCommand command = connection.CreateCommand())
      {
        command.CommandText = "CREATE INDEX if not exists  `properties_indexes` ON `properties` ( `object_owner_id` )";
        command.ExecuteNonQuery();
      }
    }
  }
}
