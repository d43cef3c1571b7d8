/*
 * Take and skip counts for paged results; the parameterless constructor takes uint.MaxValue items
 * and skips none.
 */
namespace Valnevia.Space
{
    public class Pagination
    {
        public Pagination()
        {
            Take = uint.MaxValue;
        }

        public Pagination(uint take, uint skip)
        {
            Take = take;
            Skip = skip;
        }

        public uint Take { get; }

        public uint Skip { get; }
    }
}
