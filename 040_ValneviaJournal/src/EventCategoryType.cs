/*
 * Severity levels for journal events; Info is the default zero value.
 */
namespace Valnevia.Journal {
    public enum EventCategoryType {
        Info,
        Warning,
        Error
    }
}
