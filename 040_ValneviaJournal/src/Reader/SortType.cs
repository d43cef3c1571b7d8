/*
 * Sort direction for reading records; Ascending is the default zero value.
 */
namespace Valnevia.Journal.Reader {
    public enum SortType {
        Ascending,
        Descending
    }
}
