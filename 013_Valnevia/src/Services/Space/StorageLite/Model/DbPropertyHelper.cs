/*
 * Maps DbProperty values to rows of the properties table and back. Writes take one of three paths:
 * a one-shot insert, an update keyed by owner and property type, or a reusable insert whose six
 * positional parameters ApplyParams fills per property and which returns the new row id. In each
 * path, PropertyTypeHelper packs the value according to a kind derived from its runtime type, that
 * kind is stored beside it, and the timestamp is written as text to the millisecond.
 * ParseSelectCommand reverses this, using the stored kind to choose how the value column is read
 * and restored.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace Valnevia.Services.Space.StorageLite.Model
{
   internal static class DbPropertyHelper
   {
      private const string Properties_TableName = "properties";
      private const string Properties_RowId = "id";
      private const string Properties_TypeId = "property_type_id";
      private const string Properties_ObjectOwnerId = "object_owner_id";
      private const string Properties_Value = "property_value";
      private const string Properties_Timestamp = "time_stamp";
      private const string Properties_Quality = "quality";
      private const string Properties_ValueType = "property_value_type";

      private const string TimeStampParam = "@timestamp";
      private const string ValueParam = "@value";
      private const string ValueTypeParam = "@value_type";
      private const string TypeIdParam = "@type_id";
      private const string OwnerIdParam = "@owner_id";
      private const string QualityParam = "@quality_param";

      public static SqliteCommand CreateInsertCommand(this DbProperty property, SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // Type id, owner id and quality are inlined as quoted literals; value, value type and
         // timestamp are bound by the two private helpers called below.
         cmd.CommandText =
            $"insert into {Properties_TableName} " +
            $"({Properties_TypeId}, {Properties_ObjectOwnerId}, {Properties_Value}, {Properties_Timestamp}, {Properties_Quality}, {Properties_ValueType}) " +

            $"values " +
            $"('{property.TypeId}', '{property.ObjectOwnerId}', {ValueParam}, {TimeStampParam}, '{property.Quality}', {ValueTypeParam});";

         property.ApplyTimeStampParam(cmd);
         property.ApplyValueAndValueTypeParam(cmd);
         return cmd;
      }

      public static SqliteCommand CreateInsertCommandWithParams(SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // https://www.sqlite.org/c3ref/last_insert_rowid.html
         cmd.CommandText =
            $"insert into {Properties_TableName} " +
            $"({Properties_TypeId}, {Properties_ObjectOwnerId}, {Properties_Value}, {Properties_Timestamp}, {Properties_Quality}, {Properties_ValueType}) " +

            $"values " +
            $"({TypeIdParam}, {OwnerIdParam}, {ValueParam}, {TimeStampParam}, {QualityParam}, {ValueTypeParam});" +

            $"SELECT last_insert_rowid();";

         // The Add order fixes the indexes 0 to 5 that ApplyParams writes to.
         cmd.Parameters.Add(TypeIdParam, SqliteType.Integer);
         cmd.Parameters.Add(OwnerIdParam, SqliteType.Integer);
         cmd.Parameters.Add(ValueParam, SqliteType.Text);
         cmd.Parameters.Add(TimeStampParam, SqliteType.Text);
         cmd.Parameters.Add(QualityParam, SqliteType.Integer);
         cmd.Parameters.Add(ValueTypeParam, SqliteType.Integer);

         return cmd;
      }

      public static void ApplyParams(SqliteCommand command, DbProperty data)
      {
         command.Parameters[0].Value = data.TypeId;
         command.Parameters[1].Value = data.ObjectOwnerId;

         // We use custom packing algo, not native EF Sqlite packing stuff - please to remember
         var type = data.Value?.GetType();
         var valueType = PropertyTypeHelper.GetPropertyType(type);
         // A null packed value is bound as DBNull, which SQLite stores as NULL.
         command.Parameters[2].Value = PropertyTypeHelper.PackValue(data.Value, valueType) ?? DBNull.Value;

         // The format keeps milliseconds but not the DateTimeKind; ParseSelectCommand marks every
         // value it reads back as UTC.
         command.Parameters[3].Value = data.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff");
         command.Parameters[4].Value = data.Quality;
         command.Parameters[5].Value = (int)valueType;
      }

      public static SqliteCommand CreateUpdateCommand(this DbProperty property, SqliteConnection connection)
      {
         var cmd = connection.CreateCommand();

         // Rows are matched by owner and property type, not by RowId, so every row with that pair
         // is updated.
         cmd.CommandText =
            $"update {Properties_TableName} " +
            $"set {Properties_Value}={ValueParam}, {Properties_ValueType}={ValueTypeParam} ," +
            $"{Properties_Quality}='{property.Quality}', {Properties_Timestamp}={TimeStampParam} " +

            $"where {Properties_ObjectOwnerId} = '{property.ObjectOwnerId}' and {Properties_TypeId} = '{property.TypeId}' ;";

         property.ApplyTimeStampParam(cmd);
         property.ApplyValueAndValueTypeParam(cmd);
         return cmd;
      }
      
      public static SqliteCommand CreateSelectCommand(SqliteConnection connection, IEnumerable<int> objectsIds)
      {
         var cmd = connection.CreateCommand();

         // Связано с реализацией алгоритма анализа данных, когда все значения свойств
         // приводят к единственной строке (конкатенируют в одну строку) и после сравнивают
         cmd.CommandText =
            $"select * from {Properties_TableName} where {Properties_ObjectOwnerId} in {Helper.In(objectsIds)} " +
            $" order by {Properties_ObjectOwnerId}, {Properties_TypeId} asc";

         return cmd;
      }

      /// <summary>
      /// Используется очень редко, поэтому не сохраняем порядок по Id
      /// </summary>
      public static SqliteCommand CreateSelectByPropertyIdCommand(SqliteConnection connection, IEnumerable<int> propertyIds)
      {
         var cmd = connection.CreateCommand();

         cmd.CommandText = $"select * from {Properties_TableName} where {Properties_RowId} in {Helper.In(propertyIds)}";

         return cmd;
      }

      public static IReadOnlyList<DbProperty> ParseSelectCommand(SqliteDataReader reader)
      {
         var result = new List<DbProperty>();

         while (reader.Read())
         {
            // Integer columns are unboxed as long first, then narrowed for the int fields.
            var dbProp = new DbProperty
            {
               ObjectOwnerId = (long)reader[Properties_ObjectOwnerId],
               Quality = (int)(long)reader[Properties_Quality],
               RowId = (long)reader[Properties_RowId],
               Timestamp = DateTime.Parse((string)reader[Properties_Timestamp]),
               TypeId = (int)(long)reader[Properties_TypeId],
               ValueType = (PropertyType)(int)(long)reader[Properties_ValueType],
            };
            // SpecifyKind only relabels the parsed value as UTC; the clock fields are not shifted.
            dbProp.Timestamp = DateTime.SpecifyKind(dbProp.Timestamp, DateTimeKind.Utc);

            var valueOrdinal = reader.GetOrdinal(Properties_Value);
            object packedValue;
            // For kinds that CanPresentAsString accepts, the column is read as text; otherwise the
            // raw reader value is kept, such as a long, double, byte array or DBNull.
            if (PropertyTypeHelper.CanPresentAsString(dbProp.ValueType))
               packedValue = reader.GetString(valueOrdinal);
            else
               packedValue = reader[valueOrdinal];

            // The stored kind, not the column's storage class, decides how RestoreValue rebuilds
            // the value.
            dbProp.Value = PropertyTypeHelper.RestoreValue(packedValue, dbProp.ValueType);

            result.Add(dbProp);
         }

         return result;
      }

      public static SqliteCommand CreateDeleteByOwnerIdCommand(SqliteConnection connection, IEnumerable<int> ownerObjectsIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"delete from {Properties_TableName} where {Properties_ObjectOwnerId} in {Helper.In(ownerObjectsIds)}";
         return cmd;
      }

      public static SqliteCommand CreateDeleteByPropertyIdsCommand(SqliteConnection connection, IEnumerable<int> propertyIds)
      {
         var cmd = connection.CreateCommand();
         cmd.CommandText = $"delete from {Properties_TableName} where {Properties_RowId} in {Helper.In(propertyIds)}";
         return cmd;
      }

      private static void ApplyTimeStampParam(this DbProperty prop, SqliteCommand command)
      {
         // This uses the same format as ApplyParams, so all three write paths store timestamps as
         // identical text.
         command.Parameters.AddWithValue(TimeStampParam, prop.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff"));
      }

      private static void ApplyValueAndValueTypeParam(this DbProperty prop, SqliteCommand command)
      {
         var type = prop.Value?.GetType();
         var valueType = PropertyTypeHelper.GetPropertyType(type);

         // Может быть, если используем тип данных не поддерживаемый в виде сырого значения
         var valueTypeParam = command.Parameters.Add(ValueTypeParam, SqliteType.Integer);
         // The kind is derived from the runtime type of Value, not from the ValueType property of
         // the DbProperty.
         valueTypeParam.Value = (int)valueType;

         // We use custom packing algo, not native EF Sqlite packing stuff - please to remember
         var valueParamType = PropertyTypeHelper.CanPresentAsString(valueType) ? SqliteType.Text : SqliteType.Blob;
         var valueParam = command.Parameters.Add(ValueParam, valueParamType);
         // A null packed value becomes DBNull, so the column is set to NULL.
         valueParam.Value = PropertyTypeHelper.PackValue(prop.Value, valueType) ?? DBNull.Value;
      }
   }
}
