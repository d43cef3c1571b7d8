/*
 * Declares a database wrapper with session and transaction control, raw IDbCommand creation, typed
 * queries, SQL execution and stored-procedure calls, plus two per-thread timing properties.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Valnevia.Space.Storage.DAL;

public interface IOrmWrapper
{
    void OpenSession();
    void CloseSession();
    void BeginTransaction();
    void CommitTransaction();
    void RollbackTransaction();
    IDbCommand CreateCommand();

    IEnumerable<T> Query<T>(string sql);

    int Exec(string sql);
    IEnumerable<T> CallProc<T>(string storedProcName, object args);

    public TimeSpan ThreadLocalInProcessingTime { get; }
    public TimeSpan ThreadLocalInSqlTime { get; }
}
