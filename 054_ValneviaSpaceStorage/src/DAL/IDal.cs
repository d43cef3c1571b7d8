/*
 * Merges the object, link, metering and property data interfaces into one disposable contract with
 * its own transactions, raw execution and type reloading. IDalFactory hands out IDal and
 * IOrmWrapper instances for a provider chosen from EProvider.
 */
using System;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage.DAL
{
	public interface IDal : IDalObjects, IDalLinks, IDalMeterings, IDalProperties, IDisposable
	{
		void ReloadTypes();
		void CloseSession();

		void FillDicTables(ISpaceDictionary dictionary);
		
		void BeginTransaction();	
		void CommitTransaction();	
		void RollbackTransaction();

		void Exec(string query);

		void ClearBlobs();
		
		TimeSpan ThreadLocalInProcessingTime { get; }
		TimeSpan ThreadLocalInSqlTime { get; }

		EProvider Provider { get; }
	}

	public interface IDalFactory
	{
		IDal GetDal();
		IOrmWrapper GetOrm();
		void CreateDatabase();
		EProvider Provider { get; }
		string ConnectionString { get; }
	}
}

namespace Valnevia.Space.Storage
{
	public enum EProvider
	{
		Sql,
		SqlCe,
		PostgreSql,
		Memory
	}
}
