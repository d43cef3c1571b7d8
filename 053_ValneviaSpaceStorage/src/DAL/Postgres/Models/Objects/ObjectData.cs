/*
 * Full object record: the NewObjectData fields plus an Id and the deletion state, which is kept
 * both as an IsDeleted flag and as an optional TimeDeleted.
 */
using System;
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Objects
{
    internal class ObjectData
    {
        public ObjectData() { }

        /// <summary>
        /// IsDeleted and TimeDeleted are set independently. This class keeps no rule that links the
        /// flag to whether the time has a value.
        /// </summary>
        public ObjectData(
            int id,
            int typeId,
            string? name,
            DateTime? timeDeleted,
            bool isDeleted,
            Guid globalId
        ) 
        {
            Id = id;
            TypeId = typeId;
            Name = name;
            TimeDeleted = timeDeleted;
            IsDeleted = isDeleted;
            GlobalId = globalId;
        }

        [PgName("Id")]
        public int Id { get; set; }

        [PgName("TypeId")]
        public int TypeId { get; set; }

        [PgName("Name")]
        public string? Name { get; set; }

        [PgName("TimeDeleted")]
        public DateTime? TimeDeleted { get; set; }

        [PgName("IsDeleted")]
        public bool IsDeleted { get; set; }

        [PgName("GlobalId")]
        public Guid GlobalId { get; set; }
    }
}
