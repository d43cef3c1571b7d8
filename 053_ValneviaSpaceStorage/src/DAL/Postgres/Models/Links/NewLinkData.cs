/*
 * Has the same fields as LinkData but no Id field, with PgName attributes on both the properties
 * and the constructor parameters to name the PostgreSQL fields.
 */
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Links
{
    internal class NewLinkData
    {
        public NewLinkData() { }

        public NewLinkData(
            [PgName("TypeId")] int typeId,
            [PgName("IdFrom")] int idFrom,
            [PgName("IdTo")] int idTo
        )
        {
            TypeId = typeId;
            IdFrom = idFrom;
            IdTo = idTo;
        }

        [PgName("TypeId")]
        public int TypeId { get; set; }

        [PgName("IdFrom")]
        public int IdFrom { get; set; }

        [PgName("IdTo")]
        public int IdTo { get; set; }
    }
}
