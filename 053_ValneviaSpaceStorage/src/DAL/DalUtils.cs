/*
 * Converts in-memory records into row sets for table-valued SQL parameters, and imports
 * stored-procedure scripts. The three SqlMetaData arrays fix the row shapes, and the matching To*
 * methods write fields by ordinal in that same order, so a column added to an array needs a Set
 * call at the same index. ToMeteringsTable drops values that CanSave rejects, and property values
 * pass through PrepareValueForSqlVariant before they enter the Variant column.
 * ImportStoredProcedures reads each script, cuts out the marked block, splits it into batches with
 * SplitSqlCommands and runs them one by one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient.Server;
using Microsoft.Extensions.Logging;
using Valnevia.Data.DateTimes;
using static Valnevia.Space.Storage.DAL.DbObjects;
using Valnevia.Utils;

namespace Valnevia.Space.Storage.DAL
{
    public static class DalUtils
    {
        private static readonly SqlMetaData[] _idsRecordMeta = new[]
        {
            new SqlMetaData("Id", SqlDbType.Int)
        };

        private static readonly SqlMetaData[] _updatePropertyRecordMeta = new[]
        {
            new SqlMetaData("IDOBJECT_PARENT", SqlDbType.Int),
            new SqlMetaData("IDTYPE_PROPERTY", SqlDbType.Int),
            new SqlMetaData("PROPERTY_VALUE", SqlDbType.Variant),
            new SqlMetaData("TIME_STAMP", SqlDbType.DateTime2),
            new SqlMetaData("QUALITY", SqlDbType.Int)
        };

        private static readonly SqlMetaData[] _queryMeteringsRecordMeta = new[]
        {
            new SqlMetaData("IDOBJECT", SqlDbType.Int),
            new SqlMetaData("IDTYPE_OBJECT", SqlDbType.Int),
            new SqlMetaData("IDOBJECT_AGGREGATE", SqlDbType.Int),
            new SqlMetaData("IDOBJECT_AVERAGE", SqlDbType.Int)
        };

        private static readonly SqlMetaData[] _putMeteringsRecordMeta = new[]
        {
            new SqlMetaData("IDOBJECT", SqlDbType.Int),
            new SqlMetaData("IDTYPE_OBJECT", SqlDbType.Int),
            new SqlMetaData("TIME_BEGIN", SqlDbType.DateTime2),
            new SqlMetaData("TIME_END", SqlDbType.DateTime2),
            new SqlMetaData("IDOBJECT_AGGREGATE", SqlDbType.Int),
            new SqlMetaData("IDOBJECT_AVERAGE", SqlDbType.Int),
            new SqlMetaData("QUALITY", SqlDbType.Int),
            new SqlMetaData("QUALITY_SOURCE", SqlDbType.Int),
            new SqlMetaData("SOURCE", SqlDbType.Int),
            new SqlMetaData("VALUE_METERING", SqlDbType.Float),
            new SqlMetaData("TIME_INSERT", SqlDbType.DateTime2)
        };

        public static IEnumerable<SqlDataRecord> ToIdsTable(this IEnumerable<int> ids)
        {
            // A null sequence gives an empty array instead of an exception. Otherwise the input is
            // enumerated once, here, and every id, duplicates included, becomes its own row.
            if (ids == null)
            {
                return Array.Empty<SqlDataRecord>();
            }

            var list = new List<SqlDataRecord>();
            foreach (int id in ids)
            {
                var rec = new SqlDataRecord(_idsRecordMeta);
                rec.SetInt32(0, id);
                list.Add(rec);
            }

            return list;
        }

        /// <summary>
        /// Преобразование списка свойств в формат таблицы
        /// </summary>
        /// <param name="properties">Список свойств</param>
        /// <returns>Табилца для получения запроса, подробнее: "p0_19-outPropertyUpdate.txt"</returns>
        public static IEnumerable<SqlDataRecord> ToPropertyUpdateParamsTable(this IEnumerable<TblProperties> properties)
        {
            var list = new List<SqlDataRecord>();

            foreach (TblProperties prop in properties)
            {
                var rec = new SqlDataRecord(_updatePropertyRecordMeta);
                rec.SetInt32(0, prop.IdObjectParent);
                rec.SetInt32(1, prop.IdTypeProperty);
                // PROPERTY_VALUE is a Variant column, so the value is converted by
                // PrepareValueForSqlVariant first; a null value stays null.
                rec.SetValue(2, PrepareValueForSqlVariant(prop.PropertyValue));
                rec.SetDateTime(3, prop.TimeStamp);
                rec.SetInt32(4, prop.Quality);

                list.Add(rec);
            }

            return list;
        }

        /// <summary>
        /// Создает таблицу с данными для запроса измерений
        /// </summary>
        /// <param name="channelInfos">Описатели каждого измеряемого канала</param>
        /// <returns>Подробнее: "p0_28-outPutMeteringsForAgr.txt"</returns>
        public static IEnumerable<SqlDataRecord> ToMeteringsQueryParamsTable(this IEnumerable<ChannelInfo> channelInfos)
        {
            var list = new List<SqlDataRecord>();

            foreach (ChannelInfo channelInfo in channelInfos)
            {
                var rec = new SqlDataRecord(_queryMeteringsRecordMeta);
                rec.SetInt32(0, channelInfo.IdObject);
                rec.SetInt32(1, channelInfo.Type);

                // ValueInterpretation and IntervalType fill ordinals 2 and 3, which the metadata
                // names IDOBJECT_AGGREGATE and IDOBJECT_AVERAGE; only those names reach the
                // server.
                rec.SetInt32(2, channelInfo.ValueInterpretation);
                rec.SetInt32(3, channelInfo.IntervalType);

                list.Add(rec);
            }

            return list;
        }

        public static List<SqlDataRecord> ToMeteringsTable(this IEnumerable<TblMeterings> meterings)
        {
            var list = new List<SqlDataRecord>();

            foreach (TblMeterings met in meterings)
            {
                // Values that CanSave rejects are skipped, so the returned list can be shorter
                // than the input: three meterings with one rejected give two rows.
                if (!SqlQueryHelper.CanSave(met.ValueMetering)) //м.б. double.Nan
                    continue;

                var rec = new SqlDataRecord(_putMeteringsRecordMeta);
                rec.SetInt32(0, met.Idobject);
                rec.SetInt32(1, met.IdtypeObject);
                rec.SetDateTime(2, met.TimeBegin);
                rec.SetDateTime(3, met.TimeEnd);
                rec.SetInt32(4, met.IdobjectAggregate);
                rec.SetInt32(5, met.IdobjectAverage);
                rec.SetInt32(6, met.Quality);
                rec.SetInt32(7, met.Quality_Source);
                rec.SetInt32(8, met.Source);
                rec.SetDouble(9, met.ValueMetering);
                rec.SetDateTime(10, met.TimeInsert);

                list.Add(rec);
            }

            return list;
        }
        
        /// <summary>
        /// Returns a DataTable rather than SqlDataRecords. Values are placed by position, so the
        /// column order here must match the argument order of Rows.Add below. TOHISTORY has no
        /// counterpart in the plain property table.
        /// </summary>
        public static DataTable ToBlobPropertyTable(this IEnumerable<PropertyBlobUpdate> updates)
        {
            var table = new DataTable("BlobPropertyUpdateParams");
            table.Columns.Add("IDOBJECT_PARENT", typeof(int));
            table.Columns.Add("IDTYPE_PROPERTY", typeof(int));
            table.Columns.Add("PROPERTY_VALUE", typeof(byte[]));
            table.Columns.Add("TIME_STAMP", typeof(DateTime));
            table.Columns.Add("QUALITY", typeof(int));
            table.Columns.Add("TOHISTORY", typeof(bool));

            // BeginLoadData suspends notifications, index upkeep and constraint checks while rows
            // are added; EndLoadData turns them back on.
            table.BeginLoadData();

            foreach (var upd in updates)
            {
                table.Rows.Add(
                    upd.ObjectId,
                    upd.PropertyType,
                    upd.PropertyValue,
                    upd.Timestamp,
                    upd.Quality,
                    upd.ToHistory
                    );
            }

            table.EndLoadData();

            return table;
        }
        
        /// <summary>
        /// A script line must equal one of these markers exactly, with no extra spaces, to be
        /// found.
        /// </summary>
        private const string StartStoredProcedureBlockMarker = "-- Типы данных и хранимые процедуры";
        private const string StopStoredProcedureBlockMarker = "-- Окончание блока с типами данных и хранимых процедуры";

        /// <summary>
        /// Импорт хранимых процедур для таблиц времени из SQL
        /// </summary>
        /// <param name="connection">Подключение к базе данных</param>
        /// <param name="pathesScripts">Пути к каталогу со скриптами для создания хранимых процедур</param>
        public static void ImportStoredProcedures(IDbConnection connection, string[] pathesScripts, ILogger logger)
        {
            foreach (var p in pathesScripts)
            {
                logger.LogInformation("Импорт хранимых процедур в БД {0} из скрипта {1}", connection.Database, p);
                try
                {
                    var lines = File.ReadAllLines(p);
                    // The block runs from the first start marker to the last stop marker, so a
                    // script with several marked blocks imports everything between them as one
                    // block.
                    var startBlockIndex = Array.FindIndex(lines, l => l == StartStoredProcedureBlockMarker);
                    var stopBlockIndex = Array.FindLastIndex(lines, l => l == StopStoredProcedureBlockMarker);
                    
                    // если найдены оба маркера и они в правильной последовательности
                    if (startBlockIndex < stopBlockIndex && startBlockIndex >= 0 && stopBlockIndex >= 0)
                    {
                        var sqlCommands = SplitSqlCommands(lines, startBlockIndex, stopBlockIndex);
                        foreach (var sql in sqlCommands)
                        {
                            try
                            {
                                // Each batch failure is swallowed, so one failing batch does not
                                // stop the batches after it.
                                connection.ExecuteScalar(sql);
                            }
                            catch (Exception)
                            {
                                //ignore
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Failures in reading or processing a script are logged, and the loop moves on
                    // to the next path.
                    logger.LogError(ex, "Сбой при попытке импортировать хранимые процедуры в БД");
                }
            }
        }

        /// <summary>
        /// Splits lines startIndex through stopIndex, both inclusive, into batches at every line
        /// that reads "go" after trimming, in any case. The go lines are dropped, and the marker
        /// lines stay in the first and last batches. As an iterator, it reads lines only while the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<string> SplitSqlCommands(string[] lines, int startIndex, int stopIndex)
        {
            var sb = new StringBuilder();
            for (int i = startIndex; i <= stopIndex; i++)
            {
                var s = lines[i];
                if (string.Equals(s.Trim(), "go", StringComparison.OrdinalIgnoreCase))
                {
                    yield return sb.ToString();
                    sb.Clear();
                }
                else
                {
                    sb.AppendLine(s);
                }
            }
            // The text after the last go is always yielded, even when empty. For example, [start,
            // "CREATE ...", "GO", stop] gives the start marker plus the CREATE text, then a batch
            // holding only the stop marker. Two go lines in a row yield an empty batch.
            yield return sb.ToString();
        }
        
        public static object PrepareValueForSqlVariant(object propertyValue)
        {
            if (propertyValue == null)
            {
                return null;
            }

            // Unsigned byte, ushort and uint widen to the next signed type, which holds their
            // whole range, so uint 4000000000 becomes long 4000000000. Other types, including
            // ulong and sbyte, pass through unchanged.
            switch (propertyValue)
            {
                case byte byteValue:
                    return (short) byteValue;
                case ushort ushortValue:
                    return (int) ushortValue;
                case uint uintValue:
                    return (long) uintValue;
                case DateTime dateValue:
                    return new DateTimeOffset(dateValue.AsUtc());
                default:
                    return propertyValue;
            }
        }
    }
}
