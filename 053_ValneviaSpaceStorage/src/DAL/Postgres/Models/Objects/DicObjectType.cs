/*
 * Id and name pair for an object type, built like DicMeasureType and likewise without PgName
 * attributes.
 */
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Objects
{
    internal class DicObjectType
    {
        public DicObjectType() { }

        public DicObjectType(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public int Id { get; set; }

        public string Name { get; set; }
    }
}
