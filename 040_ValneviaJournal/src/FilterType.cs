/*
 * Filter comparison kinds: substring or equality match, each with a negation.
 */
namespace Valnevia.Journal {
    public enum FilterType {
        Contains,
        Eq,
        NotContains,
        NotEq
    }
}
