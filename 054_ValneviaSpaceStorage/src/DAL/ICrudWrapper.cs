/*
 * Declares the session contract the data layer runs its SQL through. Transactions are controlled
 * by separate begin, commit and rollback calls, and CloseSession ends the session. The generic
 * reads, inserts, updates and deletes take a row type T, such as the attributed classes in
 * DbObjects. Restrictions, ordering and preparatory commands are passed as SQL text fragments.
 * CreateCommand, Get and Exec give raw access alongside the typed calls, and two timing properties
 * report processing and SQL time.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Valnevia.Space.Storage.DAL
{
	public interface ICrudWrapper
	{
		void CloseSession();

		void BeginTransaction();
		void CommitTransaction();
		void RollbackTransaction();

		IDbCommand CreateCommand();

		IEnumerable<T> CallProc<T>(string storedProcName, object args);
		IEnumerable<T> Select<T>();
		IEnumerable<T> Select<T>(string restrictions, string prepareQuery = null, string orderBy = null);

		/// <param name="rowNumFrom">Первое возвращаемое значение (1 первое)</param>
		/// <param name="rowNumTo">Последнее возвращаемое значение)</param>
		/// <param name="restrictions">Условие для извлечения строк</param>
		/// <param name="orderBy">Сортировка извлечённых записей. Должна содержать ссылку на первичный ключ или на уникальный индекс.</param>
		/// <param name="prepareQuery">Инициализационные SQL-команды</param>
		/// <returns>Выборка</returns>
		IEnumerable<T> SelectWithPagination<T>(int rowNumFrom, int rowNumTo, string restrictions, string orderBy, string prepareQuery = null);

		void Insert<T>(T obj);
		int? Insert<T>(T obj, Dictionary<string, string> replaces, string prepareQuery, string idParamName);
		int[] InsertMany<T>(IEnumerable<T> objs, bool isIdentColumnAutogenerate);
		Out[] InsertMany<T, Out>(IEnumerable<T> objs, params string[] extendedOutput);

		string GetInsertQuery<T>(T obj);

		void Delete<T>(string restrictions = null);
		int DeleteWithRowcount<T>(string meteringWhereQuery);
		long DeleteWithRowLongCount<T>(long? topCount, string meteringWhereQuery);

		int Update<T>(Dictionary<string, object> updates, string restrictions, string prepareQuery = null);

		string GetUpdateQuery<T>(T obj);

		IEnumerable<T> Get<T>(string query);

		void Exec(string query);

		TimeSpan ThreadLocalInProcessingTime { get; }
		TimeSpan ThreadLocalInSqlTime { get; }
	}
}
