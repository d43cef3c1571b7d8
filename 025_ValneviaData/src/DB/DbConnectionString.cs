/*
 * Pairs a database provider with the connection string to use for it.
 */
namespace Valnevia.Data.DB
{
  public class DbConnectionString
  {
    public DbProvider Provider { get; set; }
    public string ConnectionString { get; set; }
  }
}
