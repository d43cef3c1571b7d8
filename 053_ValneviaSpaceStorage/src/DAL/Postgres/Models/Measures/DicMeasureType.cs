/*
 * Plain Id and name pair for a measure type; it carries no PgName attributes.
 */
using NpgsqlTypes;

namespace Valnevia.Space.Storage.DAL.Postgres.Models.Measures
{
    internal class DicMeasureType
    {
        public DicMeasureType() { }

        public DicMeasureType(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public int Id { get; set; }

        public string Name { get; set; }
    }
}
