/*
 * Journal record fields; implicit values follow declaration order, so reordering members changes
 * them.
 */
namespace Valnevia.Journal {
    public enum FieldType {
        Product,
        Module,
        Host,
        SourceHost,
        User,
        Parameter,
        Value,
        PreviousValue,
        Timestamp,
        EventCategory,
        Code,
        Scope,
        Object,
    }
}
