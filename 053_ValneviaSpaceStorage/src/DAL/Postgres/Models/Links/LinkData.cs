/*
 * Holds a link record: its own Id, a type id and the ids at its two ends.
 */
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Links
{
    internal class LinkData
    {
        public LinkData(
            int typeId,
            int idFrom,
            int idTo
        )
        {
            TypeId = typeId;
            IdFrom = idFrom;
            IdTo = idTo;
        }

        /// <summary>
        /// Use this form when the Id is known. It chains to the three-argument constructor, which
        /// leaves Id at 0 unless it is set.
        /// </summary>
        public LinkData(
            int id,
            int typeId,
            int idFrom,
            int idTo
        ) : this (typeId, idFrom, idTo)
        {
            Id = id;
        }
        
        public LinkData() { }

        [PgName("Id")]
        public int Id { get; set; }

        [PgName("TypeId")]
        public int TypeId { get; set; }

        [PgName("IdFrom")]
        public int IdFrom { get; set; }

        [PgName("IdTo")]
        public int IdTo { get; set; }
    }
}
