/*
 * Builds SQL text for generic CRUD from the table and column attributes read through
 * SqlQueryHelper, and runs it through the injected IOrmWrapper, which also handles sessions and
 * transactions. Restrictions, orderBy and prepareQuery are spliced into the text as given, so they
 * must already be valid SQL fragments. A per-thread stopwatch times only the text-building step of
 * the last call on that thread. The ORM wrapper reports its own processing and SQL times, and
 * ThreadLocalInProcessingTime adds the two processing times together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Valnevia.Space.Storage.DAL
{
    public class SqlCrudWrapper : ICrudWrapper
    {
        private readonly SqlQueryHelper _helper;
        private readonly IOrmWrapper _ormWrapper;
        private readonly ThreadLocal<Stopwatch> _inProcessingTime;

        public SqlCrudWrapper(IOrmWrapper ormWrapper, string dbSchema)
        {
            _ormWrapper = ormWrapper;
            _helper = new SqlQueryHelper(dbSchema);
            _inProcessingTime = new ThreadLocal<Stopwatch>(() => new Stopwatch());
        }

        /// <summary>
        /// Sums this thread's last text-building time and the wrapper's thread-local processing
        /// time. Get and Exec reset the local part to zero, while Delete, Update, CallProc and
        /// InsertMany leave it as the previous call left it.
        /// </summary>
        public TimeSpan ThreadLocalInProcessingTime => _inProcessingTime.Value.Elapsed + _ormWrapper.ThreadLocalInProcessingTime;
        public TimeSpan ThreadLocalInSqlTime => _ormWrapper.ThreadLocalInSqlTime;
            
        public SqlQueryHelper Helper => _helper;

        public IEnumerable<T> Select<T>()
        {
            return Select<T>(null);
        }

        public IEnumerable<T> Select<T>(string restrictions, string prepareQuery = null, string orderBy = null)
        {
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();
            if (restrictions == null) restrictions = string.Empty;

            if (string.IsNullOrEmpty(orderBy)) orderBy = string.Empty;
            else orderBy = $"ORDER BY {orderBy}";

            // Restrictions that start with "select" are used as the whole query, and orderBy is
            // then ignored. Otherwise they are appended after the table name as written, so they
            // must carry their own WHERE, such as "where ID = 5"; with no restrictions the query
            // reads the whole table.
            string mainSql = restrictions?.StartsWith("select", StringComparison.OrdinalIgnoreCase) == true ? restrictions :
                $"select {SqlQueryHelper.GetColumns<T>()} from {_helper.GetTableAttribute<T>().TableName} {restrictions} {orderBy}";

            var sql = CombineSql(prepareQuery, mainSql);

            watchProcessing.Stop();

            return _ormWrapper.Query<T>(sql);
        }

        public IEnumerable<T> SelectWithPagination<T>(int rowNumFrom, int rowNumTo, string restrictions, string orderBy, string prepareQuery = null)
        {
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();
            if (string.IsNullOrEmpty(orderBy))
            {
                throw new ArgumentNullException(nameof(orderBy), "ORDER BY пуст");
            }

            if (restrictions?.StartsWith("select", StringComparison.OrdinalIgnoreCase) == true)
            {
                throw new ArgumentException("В секции ограничений запроса найдено ключевое слово SELECT", nameof(restrictions));
            }

            restrictions ??= string.Empty;

            // ROW_NUMBER numbers rows from 1 in orderBy order, which is why orderBy is required.
            string innerSql = $"select ROW_NUMBER() OVER ( ORDER BY {orderBy}) AS RowNum, {SqlQueryHelper.GetColumns<T>()} from {_helper.GetTableAttribute<T>().TableName} {restrictions}";

            innerSql = CombineSql(prepareQuery, innerSql);

            watchProcessing.Stop();

            // From is inclusive and to is exclusive: rowNumFrom 11 and rowNumTo 21 return rows 11
            // to 20, which is ten rows.
            string sql = $"select * from ({innerSql}) AS RowConstrainedResult where RowNum >= {rowNumFrom} AND RowNum < {rowNumTo} ORDER BY RowNum";

            return _ormWrapper.Query<T>(sql);
        }

        public void Insert<T>(T obj)
        {
            var watchProcessing = _inProcessingTime.Value;
            watchProcessing.Restart();
            var sql = _helper.GetInsertDirectQuery(obj);
            watchProcessing.Stop();
            _ormWrapper.Exec(sql);
        }

        public string GetInsertQuery<T>(T obj)
        {
            return _helper.GetInsertDirectQuery(obj);
        }

        public void Delete<T>(string restrictions = null)
        {
            MyTableAttribute table = _helper.GetTableAttribute<T>();

            string sql = $"delete from {table.TableName}";
            // Unlike Select, this method adds the WHERE keyword itself, so restrictions must not
            // include it; null or empty restrictions delete every row.
            if (!string.IsNullOrEmpty(restrictions)) sql += $" where {restrictions}";

            _ormWrapper.Exec(sql);
        }


        public IEnumerable<T> CallProc<T>(string storedProcName, object args)
        {
            return _ormWrapper.CallProc<T>(storedProcName, args);
        }

        public int DeleteWithRowcount<T>(string restrictions = null)
        {
            MyTableAttribute table = _helper.GetTableAttribute<T>();

            string sql = $"delete from {table.TableName}";
            if (!string.IsNullOrEmpty(restrictions)) sql += $" where {restrictions}";
            // @@ROWCOUNT after the delete returns the affected row count as a one-row result; if
            // no result comes back, the method returns 0.
            sql += ";select @@ROWCOUNT";

            IEnumerable<int> res = _ormWrapper.Query<int>(sql);
            return res?.FirstOrDefault() ?? 0;
        }

        public long DeleteWithRowLongCount<T>(long? topCount, string restrictions = null)
        {
            MyTableAttribute table = _helper.GetTableAttribute<T>();

            // With topCount 500 the text becomes "delete TOP(500) from table", which caps the rows
            // this statement removes; a null topCount removes every matching row.
            string sql = $"delete {(topCount.HasValue ? $"TOP({topCount.Value})" : string.Empty)} from {table.TableName}";
            if (!string.IsNullOrEmpty(restrictions)) sql += $" where {restrictions}";
            sql += ";select @@ROWCOUNT";

            IEnumerable<long> res = _ormWrapper.Query<long>(sql);
            return res?.FirstOrDefault() ?? 0;
        }

        private string CombineSql(string q1, string q2, string q3 = null)
        {
            // Joins the non-empty parts with semicolons: ("declare @x int", "select 1", null)
            // gives "declare @x int;select 1".
            return $"{(string.IsNullOrEmpty(q1) ? null : $"{q1};")}{q2}{(string.IsNullOrEmpty(q3) ? null : $";{q3}")}";
        }

        public int Update<T>(Dictionary<string, object> updates, string restrictions, string prepareQuery)
        {
            if (_helper.GetTableAttribute<T>() == null)
            {
                throw new AssException($"GetTableAttribute failed {typeof(T)}");
            }
            // Keys are mapped to column names through T's column attribute, and a key with no
            // attribute is used as it stands.
            Dictionary<string, object> fields = updates.ToDictionary(upd => _helper.GetMyColumnAttribute<T>(upd.Key)?.Name ?? upd.Key, upd => upd.Value);
            string sql = _helper.GetUpdateQuery<T>(fields, restrictions);
            string fullSql = CombineSql(prepareQuery, sql);

            return _ormWrapper.Exec(fullSql);
        }

        public string GetUpdateQuery<T>(T obj)
        {
            return _helper.GetUpdateQuery(obj);
        }

        public IEnumerable<T> Get<T>(string query)
        {
            // No text is built here, so the local timing is set to zero instead of being measured.
            _inProcessingTime.Value.Reset();
            return _ormWrapper.Query<T>(query);
        }

        public void Exec(string query)
        {
            _inProcessingTime.Value.Reset();
            _ormWrapper.Exec(query);
		}

		public int? Insert<T>(T obj, Dictionary<string, string> replaces, string prepareQuery, string idParamName)
        {
			var sql = _helper.GetInsertDirectQuery(obj, replaces);
			// Appends "select" plus idParamName, such as "@id", so the batch ends by returning
			// that variable. The first value is the result, or null when no row comes back.
			var fullSql = CombineSql(prepareQuery, sql, $"select {idParamName}");
			return Get<int?>(fullSql)?.FirstOrDefault();
        }

        private static readonly int[] NoIds = new int[0];

        public int[] InsertMany<T>(IEnumerable<T> objs, bool isIdentColumnAutogenerate)
        {
            var query = _helper.GetInsertManyQuery(objs, isIdentColumnAutogenerate);
            // An empty or blank query returns the shared zero-length array without calling the
            // database.
            if (string.IsNullOrWhiteSpace(query)) return NoIds;
            return _ormWrapper.Query<int>(query).ToArray();
        }

        /// <summary>
        /// Always passes true for identity autogeneration and hands extendedOutput to the helper;
        /// each returned row is mapped to Out.
        /// </summary>
        public Out[] InsertMany<T, Out>(IEnumerable<T> objs, params string[] extendedOutput)
        {
            var query = _helper.GetInsertManyQuery(objs, true, extendedOutput);
            if (string.IsNullOrWhiteSpace(query)) return Array.Empty<Out>();
            return _ormWrapper.Query<Out>(query).ToArray();
        }

        public void CloseSession() => _ormWrapper.CloseSession();
        public void BeginTransaction() => _ormWrapper.BeginTransaction();

        public void CommitTransaction() => _ormWrapper.CommitTransaction();

        public void RollbackTransaction() => _ormWrapper.RollbackTransaction();

        public IDbCommand CreateCommand()
        {
            return _ormWrapper.CreateCommand();
        }

        
    }
}
