/*
 * Result record pairing a count with the list of old-to-new identifier pairs; Count is stored
 * separately, not computed from the list.
 */
namespace Valnevia.Space
{
    public record UpdateSpaceObjectsResult(
        int Count,
        IReadOnlyList<ObjectChangeTypeResult> TypeChanges);
}
