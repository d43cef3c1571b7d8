/*
 * Holds the type id, optional name and GlobalId of an object, with no Id field. Name may be null,
 * as its nullable annotation allows.
 */
using System;
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Objects
{
    internal class NewObjectData
    {
        public NewObjectData() {  }

        public NewObjectData(
            [PgName("TypeId")] int typeId,
            [PgName("Name")] string? name,
            [PgName("GlobalId")] Guid globalId
        ) 
        {
            TypeId = typeId;
            Name = name;
            GlobalId = globalId;
        }

        [PgName("TypeId")]
        public int TypeId { get; set; }

        [PgName("Name")]
        public string? Name { get; set; }

        [PgName("GlobalId")]
        public Guid GlobalId { get; set; }

    }
}
