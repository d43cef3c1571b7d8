/*
 * Batch writes on links: creating and deleting links, adding, editing and deleting their history
 * spans, and moving objects, which reports the old and new link ids for each moved object.
 */
namespace Valnevia.Space;

public interface ISpaceLinksWriter
{
    Task<IReadOnlyList<ISpaceLink>> LinkObjectsAsync(IReadOnlyList<AddLinkArg> linksArgs,
        CancellationToken cancellation = default);
    /// <summary>
    /// Returns an int rather than the deleted links themselves.
    /// </summary>
    Task<int> DeleteLinksAsync(IReadOnlyList<ISpaceLink> links, CancellationToken cancellation = default);
    Task AddLinksHistoryAsync(IReadOnlyList<AddLinkHistoryArg> linksArgs, CancellationToken cancellation = default);
    Task EditLinksHistoryAsync(IReadOnlyList<EditLinkHistoryArg> linksArgs, CancellationToken cancellation = default);
    Task DeleteLinksHistoryAsync(IReadOnlyList<DeleteLinkHistoryArg> linksArgs, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObjectMoving>> MoveObjectsAsync(IReadOnlyList<MoveObjectArg> args, CancellationToken cancellation = default);
}
