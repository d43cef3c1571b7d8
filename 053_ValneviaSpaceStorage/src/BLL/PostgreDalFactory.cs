/*
 * Builds one Npgsql data source per factory, with PostgreSQL composite types in the em_objects and
 * em_measures schemas mapped to .NET model classes, so those classes can be passed to and read
 * from the database functions. GetDal opens a fresh connection from that data source on every call
 * and hands it to DalPostgre with the shared logger. CreateDatabase works apart from the data
 * source, connecting to the server without a database name.
 */
using System;
using Dapper;
using Valnevia.Space.Storage.DAL;
using Valnevia.Space.Storage.DAL.Postgres;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;

namespace Valnevia.Space.Storage.BLL 
{
  public class PostgreDalFactory: IDalFactory
  {
    private readonly NpgsqlDataSource _dataSource;
    private readonly string _connectionString;
    private readonly ILogger<PostgreDalFactory> _logger;

    public PostgreDalFactory(string connectionString) : this(connectionString,NullLogger<PostgreDalFactory>.Instance){}

    public PostgreDalFactory(string connectionString,ILogger<PostgreDalFactory> logger)
    {
      NpgsqlDataSourceBuilder builder = new NpgsqlDataSourceBuilder(connectionString);
      // Mappings must be registered before Build, because the built data source can no longer be
      // changed.
      builder.MapComposite<DAL.Postgres.Models.Objects.NewObjectData>("em_objects.NewObjectData");
      builder.MapComposite<DAL.Postgres.Models.Properties.NewPropertyData>("em_objects.NewPropertyData");
      builder.MapComposite<DAL.Postgres.Models.Links.NewLinkData>("em_objects.NewLinkData");
      builder.MapComposite<DAL.Postgres.Models.Links.LinkTimeData>("em_objects.LinkTimeData");
      builder.MapComposite<DAL.Postgres.Models.IdWithTimestamp>("em_objects.IdWithTimestamp");
      builder.MapComposite<DAL.Postgres.Models.Measures.NewMeasureData>("em_measures.NewMeasureData");
      builder.MapComposite<DAL.Postgres.Models.Measures.MeasureChannelInfo>("em_measures.MeasureChannelInfo");
      builder.MapComposite<DAL.Postgres.Models.Measures.MeasureIdentity>("em_measures.MeasureIdentity");
      _dataSource = builder.Build();
      _connectionString = connectionString;
      _logger = logger;
    }
        
    public IDal GetDal()
    {
      // Each call opens a new connection rather than reusing one, so every IDal gets its own
      // connection.
      var connection = _dataSource.OpenConnection();
      return new DalPostgre(connection,_logger);
    }

    public IOrmWrapper GetOrm()
    {
      // This provider always throws here; callers must use GetDal instead.
      throw new NotSupportedException("Постгре не поддерживает классический ОРМ атрибутами");
    }

    public void CreateDatabase()
    {
      var builder = new NpgsqlConnectionStringBuilder(_connectionString);
      var dbName = builder.Database;
      // The target database does not exist yet, so the connection is made with no database set and
      // the server picks its default.
      builder.Database = string.Empty;
      string connStr = builder.ConnectionString;
      using var con = new NpgsqlConnection(connStr);
      // Embedded double quotes are doubled inside the quoted identifier, so a name such as my"db
      // is sent as "my""db".
      con.Execute("CREATE DATABASE \""+(dbName ?? string.Empty).Replace("\"", "\"\"")+"\";");
    }

    public EProvider Provider=>EProvider.PostgreSql;
    public string ConnectionString => _connectionString;
  }
}
