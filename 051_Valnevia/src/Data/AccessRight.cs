/*
 * Access levels a property definition carries; ReadWrite is 3, equal to Read | Write, though the
 * enum has no [Flags].
 */
namespace Valnevia.Data;

public enum AccessRight {
    None = 0,
    Read,
    Write,
    ReadWrite,
}
