/*
 * Batch reads of links: by object ids with direction flags and a filter, by link ids, and the
 * history spans of links.
 */
namespace Valnevia.Space;

public interface ISpaceLinksReader
{
    /// <summary>
    /// outLinks and inLinks choose which directions of links around each given object are returned.
    /// </summary>
    Task<IReadOnlyList<ISpaceLink>> GetLinksAsync(Guid[] objectIds, bool outLinks, bool inLinks,
        LinksFilter linksFilter, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceLink>> GetLinksByIdsAsync(int[] linksIds, bool loadHistory,
        CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceLinkHistory>> GetLinksHistoryAsync(int[] linksIds, CancellationToken cancellation = default);

   
}
