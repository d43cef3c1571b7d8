/*
 * Search text plus the places to match it; Empty has no text and no where clauses.
 */
namespace Valnevia.Space
{
    public class SearchQuery
    {
        public static readonly SearchQuery Empty = new(null, []);
        public SearchQuery(string? regExpr, params SearchObjectWhereArg[] whereSearch)
        {
            RegExpr = regExpr;
            // A null array becomes empty, so WhereSearch is never null.
            WhereSearch = whereSearch ?? [];
        }

        public SearchObjectWhereArg[] WhereSearch { get; }
        public string? RegExpr { get; }
    }
}
