/*
 * Supported database providers; the JsonStringEnumConverter writes them in JSON as their names,
 * such as "PostgreSql", rather than as numbers.
 */
using System.Text.Json.Serialization;

namespace Valnevia.Data.DB
{
  [JsonConverter(typeof(JsonStringEnumConverter))]
  public enum DbProvider
  {
    SqlServer,
    PostgreSql,
    Sqlite,
  }
}
