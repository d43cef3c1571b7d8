/*
 * Two-valued switch telling a filter whether its matches are included or excluded.
 */
namespace Valnevia.Space;

public enum FilterMode
{
    Include = 0,

    Exclude = 1
}
