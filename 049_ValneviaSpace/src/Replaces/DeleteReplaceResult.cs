/*
 * Immutable result giving a link id and whether that link was deleted.
 */
namespace Valnevia.Space.Replaces
{
    public record DeleteReplaceResult(int LinkId, bool IsLinkDeleted)
    {
        /// <summary>
        /// Explicit get-only properties replace the generated init accessors, so with-expressions
        /// cannot reassign them.
        /// </summary>
        public int LinkId { get; } = LinkId;

        public bool IsLinkDeleted { get; } = IsLinkDeleted;
    }
}
