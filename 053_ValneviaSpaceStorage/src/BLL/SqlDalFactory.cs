/*
 * Hands out SQL Server data access objects, caching one Dapper-based ORM wrapper and its open
 * connection for each managed thread ID. GetDal wraps the calling thread's cached ORM in a
 * SqlCrudWrapper bound to the configured schema. Both dictionaries are changed only under the lock
 * on _orms. Each GetOrm call first prunes entries whose owning thread has ended and disposes their
 * connections. CreateDatabase connects without an initial catalog and issues CREATE DATABASE with
 * a quoted name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;
using Valnevia.Space.Storage.DAL;
using System.Threading;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Valnevia.Space.Storage.BLL
{
  public class SqlDalFactory : IDalFactory
  {
    private readonly string _connectionString;
    private readonly ILogger<SqlDalFactory> _logger;
    private readonly string _dbSchema;
    /// <summary>
    /// Keyed by ManagedThreadId and guarded by locking the dictionary itself. Entries of threads
    /// that have ended are removed and their connections closed.
    /// </summary>
    readonly Dictionary<int, IOrmWrapper> _orms = new Dictionary<int, IOrmWrapper>();
    /// <summary>
    /// The Thread object is kept so RemoveRetired can tell an ended thread from a live one that
    /// later gets the same ManagedThreadId; Connection is null when no connection string was given.
    /// </summary>
    readonly Dictionary<int, (Thread Owner, IDbConnection? Connection)> _owners = new Dictionary<int, (Thread Owner, IDbConnection? Connection)>();

    // Must be called while holding the lock on _orms.
    private void RemoveRetired()
    {
      // Dead keys are collected first because removing entries while enumerating a Dictionary
      // throws.
      List<int>? dead = null;
      foreach (var pair in _owners)
        if (!pair.Value.Owner.IsAlive)
          (dead ??= new List<int>()).Add(pair.Key);
      if (dead == null) return;
      foreach (var id in dead)
      {
        _owners[id].Connection?.Dispose();
        _owners.Remove(id);
        _orms.Remove(id);
      }
    }

    public SqlDalFactory(string connectionString, ILogger<SqlDalFactory> logger)
    {
      _connectionString = connectionString;
      _logger = logger;
      _dbSchema = "dbo";
    }

    public SqlDalFactory(string connectionString, string dbSchema, ILogger<SqlDalFactory> logger)
    {
      _connectionString = connectionString;
      _logger = logger;
      // A null or empty schema falls back to dbo, the same default the two-argument constructor
      // uses.
      _dbSchema = string.IsNullOrEmpty(dbSchema) ? "dbo" : dbSchema;
    }
        
    private IDbConnection? GetConnection()
    {
      // With no connection string the method returns null instead of throwing.
      if(string.IsNullOrEmpty(_connectionString)) return null;
      try
      {
        IDbConnection con = new SqlConnection(_connectionString);
        var sw = Stopwatch.StartNew();
        con.Open();
        sw.Stop();
        // A slow open (over 3 seconds) is logged as an error, but the connection is still
        // returned.
        if (sw.Elapsed.TotalSeconds>3)
          _logger.LogError("Открытие соединения с SQL заняло: {Elapsed}",sw.Elapsed);
        return con;
      }
      catch (Exception exc)
      {
        // Any failure to create or open the connection is rethrown as AssException carrying only
        // the original message.
        throw new AssException("Не могу создать подключение к БД:" + exc.Message);
      }
    }

    public IDal GetDal()
    {
      var dbName = new SqlQueryHelper(_dbSchema);
      return new Dal(new SqlCrudWrapper(GetOrm(),_dbSchema),dbName,_logger);
    }

    public IOrmWrapper GetOrm()
    {
      lock(_orms)
      {
        RemoveRetired();
        // On a cache hit the thread reuses its existing connection and no new one is opened.
        if (_orms.TryGetValue(Thread.CurrentThread.ManagedThreadId, out var orm))
          return orm;
      }
      // The connection is opened outside the lock so a slow open does not block other threads;
      // only this thread writes its own key, so no other caller competes for it.
      var con = GetConnection();
      var ormWrapper = new DapperWrapper(con,_logger);
      lock(_orms)
      {
        _orms[Thread.CurrentThread.ManagedThreadId] = ormWrapper;
        _owners[Thread.CurrentThread.ManagedThreadId] = (Thread.CurrentThread, con);
      }
      return ormWrapper;
    }

    public void CreateDatabase()
    {
      var builder = new SqlConnectionStringBuilder(_connectionString);
      var dbName = builder.InitialCatalog;
      builder.InitialCatalog = string.Empty;
      string connStr = builder.ConnectionString;
      using var con = new SqlConnection(connStr);
      // Embedded double quotes are doubled to keep the name a single quoted identifier.
      con.Execute("CREATE DATABASE \""+(dbName ?? string.Empty).Replace("\"", "\"\"")+"\";");
    }

    public EProvider Provider => EProvider.Sql;
    public string ConnectionString => _connectionString;
  }
}
