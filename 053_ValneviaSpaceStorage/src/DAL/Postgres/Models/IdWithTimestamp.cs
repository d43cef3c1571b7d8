/*
 * Pairs an integer Id with a DateTime, using PgName attributes to name the PostgreSQL fields for
 * both the properties and the constructor parameters.
 */
using NpgsqlTypes;
using System;

namespace Valnevia.Space.Storage.DAL.Postgres.Models
{
    internal class IdWithTimestamp
    {
        public IdWithTimestamp()
        {
            
        }

        public IdWithTimestamp(
            [PgName("Id")] int id,
            [PgName("Timestamp")] DateTime timestamp
        )
        {
            Id = id;
            Timestamp = timestamp;
        }

        [PgName("Id")]
        public int Id { get; set; }

        [PgName("Timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
