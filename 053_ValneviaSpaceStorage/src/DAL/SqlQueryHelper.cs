/*
 * Generates T-SQL text for inserts, updates and select lists from a type's public properties. Each
 * property maps to a column through MyColumnAttribute, and each type maps to a table through
 * MyTableAttribute. Literal queries embed values that PutValueToString and PutValueToStringQuery
 * convert to SQL text. The "ForCommand" variants write @PropertyName placeholders instead, and
 * each instance caches that text per type. Column and table attributes are cached in static
 * dictionaries that every instance shares, each locked on itself. The table cache keeps the bare
 * name, and GetTableAttribute adds this instance's schema on every call.
 */
using Valnevia.Space.Storage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Valnevia.Space.Storage.DAL
{
    public class SqlQueryHelper
    {
        /// <summary>
        /// Parameterised INSERT text keyed by entity type, filled by GetInsertQueryForCommand and
        /// locked on itself. The text embeds the schema-qualified table name, which is why the
        /// cache is per instance rather than static.
        /// </summary>
        private readonly Dictionary<Type, string> _insertQueryForCommandCache = [];
        
        /// <summary>
        /// Written wherever a value or property is null.
        /// </summary>
        private const string SqlNullValue = "NULL";
        
        // 0123456789ABCDEF
        private static readonly char[] chars = ['0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'];
        /// <summary>
        /// Parameterised UPDATE text keyed by entity type, filled by GetUpdateQueryForCommand under
        /// a lock on itself.
        /// </summary>
        private readonly Dictionary<Type, string> _updateQueryForCommandCache = [];
        /// <summary>
        /// Joined with a dot in front of every table name by GetTableName.
        /// </summary>
        private readonly string _dbSchema;
        /// <summary>
        /// Static and shared by every instance. Only non-null attributes are stored, because
        /// GetMyColumnAttribute throws before adding a missing one.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, MyColumnAttribute> _columnsAttributeCache = [];

        /// <summary>
        /// Holds each type's table attribute with its unqualified name. The schema is applied on
        /// each read, not stored.
        /// </summary>
        private static readonly Dictionary<Type, MyTableAttribute> _tablesAttributeCache = [];

        public SqlQueryHelper(string sbSchema)
        {
            _dbSchema = sbSchema;

        }

        /// <summary>
        /// The first call for a type copies TableName and IdentColumn from AttributeExtensions into
        /// the static cache. Every call then returns a new object whose TableName is qualified with
        /// this instance's schema, so the cached entry is never changed by a caller. Example:
        /// schema "dbo" and table "Meter" give "dbo.Meter".
        /// </summary>
        public MyTableAttribute GetTableAttribute<T>()
        {
            var type = typeof(T);
            lock (_tablesAttributeCache)
            {
                if (!_tablesAttributeCache.TryGetValue(type, out var attribute))
                {
                    var attribute1 = AttributeExtensions.GetTableAttribute<T>();
                    attribute = new MyTableAttribute
                    {
                        TableName = attribute1.TableName,
                        IdentColumn = attribute1.IdentColumn
                    };
                    _tablesAttributeCache.Add(type, attribute);
                }

                var tableAttribute = new MyTableAttribute
                {
                    TableName = GetTableName(attribute.TableName),
                    IdentColumn = attribute.IdentColumn
                };
                return tableAttribute;
            }
        }

        /// <summary>
        /// Builds one multi-row INSERT with an OUTPUT clause that returns
        /// inserted.&lt;IdentColumn&gt;, plus any extendedOutput columns. Null or empty input
        /// returns an empty string. When isIdentColumnAutogenerate is true, the identity column is
        /// dropped from both the column and value lists so the database fills it. Example: rows
        /// named "a" and "b" over columns Id and Name give "insert into dbo.T (Name) output
        /// inserted.Id values (N'a'), (N'b')".
        /// </summary>
        public string GetInsertManyQuery<T>(IEnumerable<T> objs, bool isIdentColumnAutogenerate, string[] extendedOutput = null)
        {
            if (objs == null || !objs.Any())
            {
                return string.Empty;
            }

            var tableAttributes = GetTableAttribute<T>();

            var tableName = tableAttributes.TableName;

            // Columns and props come from the same GetProperties sequence and are filtered by the
            // same name test, so the n-th column always lines up with the n-th value.
            IEnumerable<PropertyInfo> props = typeof(T).GetProperties();

            // This projection is deferred and runs inside string.Join. A property without a column
            // attribute makes GetMyColumnAttribute throw at that point.
            var columns = props.Select(p => GetMyColumnAttribute(p).Name);

            if (isIdentColumnAutogenerate)
            {
                columns = columns.Where(p => p != tableAttributes.IdentColumn);
                props = props.Where(p => GetMyColumnAttribute(p).Name != tableAttributes.IdentColumn);
            }

            var query = $@"insert into {tableName} ({string.Join(", ", columns)}) output inserted.{tableAttributes.IdentColumn}";

            // Each name gets the "inserted." prefix. Example: ["Code","Ts"] appends ",
            // inserted.Code, inserted.Ts".
            if (extendedOutput is { Length: > 0 })
            {
                query += $", inserted.{string.Join(", inserted.", extendedOutput)}";
            }

            // Each object becomes one parenthesised tuple. The filtered props are re-enumerated
            // per object, and the column lookups inside hit the cache.
            query += $" values {string.Join(", ", objs.Select(obj => $"({string.Join(", ", props.Select(p => PutPropValueToString(p, obj)))})"))}";

            return query;
        }
        
        /// <summary>
        /// Builds a single-row literal INSERT over every public property of the runtime type,
        /// including an identity column. The table itself is resolved from T. replaces lets a
        /// caller put raw SQL text in place of a value, matched by property name or column name.
        /// The first match in dictionary order wins, and the text is inserted unquoted. Example:
        /// {"Created": "GETDATE()"} writes GETDATE() for that column.
        /// </summary>
        public string GetInsertDirectQuery<T>(T obj, Dictionary<string, string> replaces = null)
        {
            var colsS = "";
            var valsS = "";

            var type = obj.GetType();

            var props = type.GetProperties();

            foreach (var propertyInfo in props)
            {
                if (colsS != "")
                {
                    colsS += ",";
                    valsS += ",";
                }

                var colAtrs = GetMyColumnAttribute(propertyInfo);

                // Falls back to the property name when the attribute's Name is null.
                colsS = colsS + (colAtrs?.Name ?? propertyInfo.Name);

                string replVal = null;
                if (replaces != null)
                {
                    foreach (var replace in replaces)
                    {
                        if (replace.Key == propertyInfo.Name || colAtrs?.Name == replace.Key)
                        {
                            replVal = replace.Value;
                            break;
                        }
                    }
                }

                // An entry with a null value counts as no replacement, so the property's own value
                // is written.
                if (replVal == null)
                {
                    valsS += PutPropValueToString(propertyInfo, obj);
                }
                else
                {
                    valsS += replVal;
                }

            }
            var tableAttributes = GetTableAttribute<T>();
            if (tableAttributes == null)
            {
                 throw new AssException("Ошибка загрузки аттрибутов таблицы " + typeof(T));
            }
            return $"insert into {tableAttributes.TableName} ({colsS}) values ({valsS});";
        }
        internal string GetInsertQueryForCommand<T>()
        {
            var type = typeof(T);

            lock (_insertQueryForCommandCache)
            {


                // The check and the build run under one lock, so concurrent first callers for a
                // type do not interleave.
                if (_insertQueryForCommandCache.ContainsKey(type))
                {
                    return _insertQueryForCommandCache[type];
                }

                var colsS = "";
                var valsS = "";

                var props = typeof(T).GetProperties();

                foreach (var propertyInfo in props)
                {
                    if (colsS != "")
                    {
                        colsS += ",";
                        valsS += ",";
                    }

                    var colAtrs = GetMyColumnAttribute(propertyInfo);

                    colsS = colsS + (colAtrs?.Name ?? propertyInfo.Name);
                    valsS = valsS + "@" + propertyInfo.Name;
                }
                var tableAttributes = GetTableAttribute<T>();
                if (tableAttributes == null)
                {
                    throw new AssException("Ошибка загрузки аттрибутов таблицы " + typeof(T));
                }
                var insertForCommand = $"insert into {tableAttributes.TableName} ({colsS}) values ({valsS}) ";
                _insertQueryForCommandCache[type] = insertForCommand;
                return insertForCommand;
            }
        }


        /// <summary>
        /// Produces one select-list entry that aliases the column to the property name. Example:
        /// prefix "m", column id_meter and property MeterId give "m.id_meter as MeterId". A null
        /// column name gives just "m.MeterId".
        /// </summary>
        private static string GetColumnAs(PropertyInfo p, string tableName = "")
        {

            // A dot is appended only to a non-blank prefix. A null prefix stays null and
            // interpolates as empty.
            tableName = (string.IsNullOrWhiteSpace(tableName) ? tableName : tableName + ".");
            var columnName = GetMyColumnAttribute(p).Name;

            if (columnName == null)
            {
                return $"{tableName}{p.Name}";
            }

            return $"{tableName}{columnName} as {p.Name}";
        }

        /// <summary>
        /// Comma-separated select list of every public property of T, each aliased through
        /// GetColumnAs, with no table prefix.
        /// </summary>
        public static string GetColumns<T>()
        {

            var props = typeof(T).GetProperties();
            var sb = new StringBuilder("");

            foreach (var t in props)
            {

                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.AppendFormat(GetColumnAs(t));

            }

            return sb.ToString();
        }

        /// <summary>
        /// Same as the parameterless overload, but each column is prefixed with tableName and a
        /// dot.
        /// </summary>
        public static string GetColumns<T>(string tableName)
        {

            var props = typeof(T).GetProperties();
            var sb = new StringBuilder("");

            foreach (var t in props)
            {

                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.AppendFormat(GetColumnAs(t, tableName));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes "0x" followed by two uppercase hex digits per byte, high nibble first. Byte i
        /// fills positions 2i+2 and 2i+3, after the two-character prefix. Example: {0x0A, 0xFF}
        /// gives "0x0AFF". An empty array gives "0x".
        /// </summary>
        private static string PutArrayAsVarbinary(byte[] array)
        {
            if (array.Length == 0)
            {
                return "0x";
            }

            var arr = new char[array.Length * 2 + 2];
            arr[0] = '0';
            arr[1] = 'x';

            for (var ini = 0; ini < array.Length; ini++)
            {
                arr[(ini + 1) * 2] = chars[array[ini] / 16];
                arr[((ini + 1) * 2) + 1] = chars[array[ini] % 16];
            }

            return new string(arr);
        }

        /// <summary>
        /// Emits zero-padded year-month-day hour:minute:second.millisecond text. Ticks below a
        /// millisecond and the DateTimeKind are dropped. With asString the bare text is returned.
        /// </summary>
        public static string PutDatetime(DateTime t, bool asString = false)
        {
            if (asString)
            {
                return t.Year.ToString("D4")
                       + "-" + t.Month.ToString("D2")
                       + "-" + t.Day.ToString("D2")
                       + " " + t.Hour.ToString("D2")
                       + ":" + t.Minute.ToString("D2")
                       + ":" + t.Second.ToString("D2")
                       + "." + t.Millisecond.ToString("D3");
            }

            // Otherwise the same text is quoted and cast to datetime2, so it can be used directly
            // as a query value.
            return
                $"CAST('{t.Year:D4}-{t.Month:D2}-{t.Day:D2} {t.Hour:D2}:{t.Minute:D2}:{t.Second:D2}.{t.Millisecond:D3}' as Datetime2)";
        }

        /// <summary>
        /// Adapts PutValueToString output for direct embedding. Strings become N'...' literals with
        /// quotes already doubled, byte arrays pass through as hex, and enums become their Int32
        /// value. The branches test the runtime value, not the type argument. Example: "O'Brien"
        /// gives N'O''Brien'.
        /// </summary>
        public static string PutValueToStringQuery(Type type, object value)
        {
            var result = PutValueToString(type, value, false);

            if (value is string)
            {
                return string.Format("N'{0}'", result);
            }

            if (value is byte[])
            {
                return string.Format("{0}", result);
            }

            if (value is Enum)
            {

                // Convert.ToInt32 throws OverflowException for an enum value outside the Int32
                // range.
                var val = Convert.ToInt32(value);
                return val.ToString();
            }

            return result;
        }

        /// <summary>
        /// Decimal has no NaN or infinity, so every decimal value passes.
        /// </summary>
        public static bool CanSave(decimal d)
        {
            return true;
        }


        /// <summary>
        /// Rejects NaN and infinities, which invariant formatting would print as "NaN" or
        /// "Infinity".
        /// </summary>
        public static bool CanSave(double d)
        {
            return !double.IsNaN(d) && !double.IsInfinity(d);
        }

        public static bool CanSave(float d)
        {
            return !float.IsNaN(d) && !float.IsInfinity(d);
        }

        /// <summary>
        /// Formats by the declared type. Null gives NULL, numbers use the invariant culture, bools
        /// give 1 or 0, Guids are quoted, and strings come back unquoted with ' doubled. asString
        /// only affects DateTime, and any unlisted type uses ToString().
        /// </summary>
        public static string PutValueToString(Type type, object value, bool asString)
        {
            if (value == null)
            {
                return SqlNullValue;
            }

            // Lets callers that only know the value as object still get type-specific formatting.
            if (type == typeof(object))
            {
                type = value.GetType();
            }

            if (type == typeof(string))
            {
                return $"{value}".Replace("'", "''");
            }

            if (type == typeof(int))
            {
                // ReSharper disable once PossibleInvalidCastException
                return ((int)value).ToString(CultureInfo.InvariantCulture);
            }

            // A boxed double? is either null, handled above, or a boxed double, so the unboxing
            // cast works for both declared types.
            if (type == typeof(double) || type == typeof(double?))
            {
                var val = (double)value;
                // Throws AssException instead of emitting a non-numeric literal.
                if (!CanSave(val))
                {
                    throw new AssException("Значение " + val + " типа double не может быть сохранено");
                }
                return val.ToString(CultureInfo.InvariantCulture);
            }

            if (type == typeof(float) || type == typeof(float?))
            {
                var val = (float)value;
                if (!CanSave(val))
                {
                    throw new AssException("Значение " + val + " типа float не может быть сохранено");
                }
                return val.ToString(CultureInfo.InvariantCulture);
            }

            if (type == typeof(decimal) || type == typeof(decimal?))
            {
                var val = (decimal)value;
                if (!CanSave(val))
                {
                    throw new AssException("Значение " + val + " типа decimal не может быть сохранено");
                }
                // ReSharper disable once PossibleInvalidCastException
                return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            }

            if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // ReSharper disable once PossibleInvalidCastException
                return PutDatetime((DateTime)value, asString);
            }

            if (type == typeof(byte[]))
            {
                // ReSharper disable once PossibleInvalidCastException
                return PutArrayAsVarbinary((byte[])value);
            }

            if (type == typeof(bool) || type == typeof(bool?))
            {
                // ReSharper disable once PossibleInvalidCastException
                return (bool)value ? "1" : "0";
            }

            if (type == typeof(Guid) || type == typeof(Guid?))
            {
                return $"'{value}'";
            }

            // Matches only when the declared type is System.Enum itself. A concrete enum type does
            // not match here.
            if (type == typeof(Enum))
            {
                // ReSharper disable once PossibleInvalidCastException
                return ((int)value).ToString();
            }

            // Covers types such as long, short and byte, and enums by name.
            return value.ToString();
        }

        /// <summary>
        /// Reads the property and returns query-ready text. A null value short-circuits to NULL
        /// before type dispatch.
        /// </summary>
        private string PutPropValueToString(PropertyInfo p, object obj)
        {
            var val = p.GetValue(obj, null);

            if (val == null)
            {
                return SqlNullValue;
            }

            return PutValueToStringQuery(p.PropertyType, val);
        }
        
        /// <summary>
        /// Each key is written verbatim as a column name, and each value is formatted by its
        /// runtime type. restrictions is appended as raw WHERE text. Example: {"state": 2, "note":
        /// "x"} with "id = 5" gives "update dbo.T set state = 2,note = N'x' where id = 5".
        /// </summary>
        public string GetUpdateQuery<T>(Dictionary<string, object> updates, string restrictions)
        {
            var sb = new StringBuilder();
            foreach (var keyValuePair in updates)
            {
                if (sb.Length != 0)
                {
                    sb.Append(',');
                }

                sb.Append(keyValuePair.Key);
                sb.Append(" = ");
                sb.Append(keyValuePair.Value == null ? " NULL" : PutValueToStringQuery(keyValuePair.Value.GetType(), keyValuePair.Value));

            }

            return $"update {GetTableAttribute<T>().TableName} set {sb} where {restrictions}";
        }
        /// <summary>
        /// Properties whose attribute has IsPKey go into the WHERE clause joined by AND, and all
        /// others go into SET. Example: key Id = 5 and Name "a" give "UPDATE dbo.T SET Name = N'a'
        /// WHERE Id = 5". The attribute Name is used without any property-name fallback.
        /// </summary>
        public string GetUpdateQuery<T>(T obj)
        {
            var colsS = "";
            var valsS = "";

            var props = obj.GetType().GetProperties();
            foreach (var propertyInfo in props)
            {
                var attrCol = GetMyColumnAttribute(propertyInfo);
                var propName = attrCol.Name;
                if (attrCol.IsPKey)
                {
                    if (valsS != "")
                    {
                        valsS += " AND ";
                    }

                    valsS = valsS + propName + " = " + PutPropValueToString(propertyInfo, obj);
                }
                else
                {
                    if (colsS != "")
                    {
                        colsS += ",";
                    }

                    colsS = colsS + propName + " = " + PutPropValueToString(propertyInfo, obj);
                }
            }
            var tableAttributes = GetTableAttribute<T>();
            if (tableAttributes == null)
            {
                throw new AssException("Ошибка загрузки аттрибутов таблицы " + typeof(T));
            }
            return $"UPDATE {tableAttributes.TableName} SET {colsS} WHERE {valsS}";
        }

        public string GetUpdateQueryForCommand<T>()
        {

            var type = typeof(T);

            lock (_updateQueryForCommandCache)
            {
                if (_updateQueryForCommandCache.TryGetValue(type, out var updQryCache))
                {
                    return updQryCache;
                }

                var colsS = "";
                var valsS = "";

                var props = typeof(T).GetProperties();
                foreach (var propertyInfo in props)
                {
                    var attrCol = GetMyColumnAttribute(propertyInfo);
                    var propName = attrCol.Name;
                    if (attrCol.IsPKey)
                    {
                        if (valsS != "")
                        {
                            valsS += " AND ";
                        }

                        valsS = valsS + propName + " = @" + propertyInfo.Name;
                    }
                    else
                    {
                        if (colsS != "")
                        {
                            colsS += ",";
                        }

                        colsS = colsS + propName + " = @" + propertyInfo.Name;
                    }
                }
                var tableAttributes = GetTableAttribute<T>();
                if (tableAttributes == null)
                {
                    throw new AssException("Ошибка загрузки аттрибутов таблицы " + typeof(T));
                }
                var cmd = $"UPDATE {tableAttributes.TableName} SET {colsS} WHERE {valsS}";
                _updateQueryForCommandCache[type] = cmd;
                return cmd;
            }
        }

        /// <summary>
        /// Delegates to the PropertyInfo extension of the same name and caches the result. A
        /// property without the attribute throws a plain Exception, and since nothing is cached for
        /// it, the lookup repeats on every call.
        /// </summary>
        public static MyColumnAttribute GetMyColumnAttribute(PropertyInfo p)
        {
            lock (_columnsAttributeCache)
            {


                if (_columnsAttributeCache.TryGetValue(p, out var attributes))
                {
                    return attributes;
                }

                var attribute1 = p.GetMyColumnAttribute();

                if (attribute1 == null)
                {
                    throw new Exception("Не могу найти аттрибуты для свойства " + p.Name);
                }
                _columnsAttributeCache.Add(p, attribute1);

                return attribute1;
            }
        }

        /// <summary>
        /// Resolves a public property of T by exact name and throws AssException when none exists.
        /// </summary>
        public MyColumnAttribute GetMyColumnAttribute<T>(string propertyName)
        {
            var prop = typeof(T).GetProperty(propertyName);
            if (prop == null)
            {
                throw new AssException(string.Format("В типе {0} нет свойства {1}", typeof(T), propertyName));
            }
            return GetMyColumnAttribute(prop);

        }

        /// <summary>
        /// Schema, a dot, then the table name. Example: "dbo" and "Meter" give "dbo.Meter".
        /// </summary>
        private string GetTableName(string tableName)
        {
            return _dbSchema + "." + tableName;
        }
    }
}
