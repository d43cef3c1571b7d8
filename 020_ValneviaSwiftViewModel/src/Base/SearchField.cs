/*
 * Holds one search entry fixed at construction: the text matched, the object shown or hidden by
 * the search, and the match mode.
 */
namespace Valnevia.Swift.ViewModel.Base
{
    public class SearchField
    {
        internal SearchField(ISearchField target, string field, SearchPosition position = SearchPosition.StartWith)
        {
            Target = target;
            Field = field;
            Position = position;
        }

        internal string Field { get; }

        internal ISearchField Target { get; }

        internal SearchPosition Position { get; }
    }
}
