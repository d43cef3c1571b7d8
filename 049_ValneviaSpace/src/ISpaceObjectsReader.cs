/*
 * Batch queries for objects: by id, by filter, by text search, and through parent-child links in
 * either direction, up to roots and paths. Children and parents come back as link records that
 * carry the link id and the id at the other end. Callers can therefore tell which queried id each
 * result answers, even when one query returns many.
 */
namespace Valnevia.Space;

public interface ISpaceObjectsReader
{
    Task<IReadOnlyList<ISpaceObject>> GetObjectsByIdsAsync(Guid[] ids, CancellationToken cancellation = default);

    /// <summary>
    /// Integer-id overload, marked obsolete like ISpaceObject.IntId; prefer the Guid overload.
    /// </summary>
    [Obsolete("Use GUID ID")]
    Task<IReadOnlyList<ISpaceObject>> GetObjectsByIdsAsync(int[] ids, CancellationToken cancellation = default);
    
    Task<IReadOnlyList<ISpaceObject>> GetObjectsByFilterAsync(ObjectsFilter objectsFilter,
        CancellationToken cancellation = default);
  
    Task<IReadOnlyList<ISpaceChild>> GetChildrenAsync(Guid[] parentsIds, ObjectsFilter objectsFilter,
        LinksFilter linksFilter, CancellationToken cancellation = default);
    
    Task<IReadOnlyList<ISpaceParent>> GetParentsAsync(Guid[] childrenIds, ObjectsFilter objectsFilter,
        LinksFilter linksFilter, CancellationToken cancellation = default);
    
    Task<IReadOnlyList<ISpaceParent>> GetRootParentsAsync(Guid[] objectsIds, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObject>> GetRootsAsync(CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObject>> SearchObjectsAsync(SearchObjectsArg arg, CancellationToken cancellation = default);
    Task<GetObjectPathesResult> GetObjectPathesAsync(Guid[] guids, GetObjectPathesSpecification specification,
        bool getObjectsInfo, CancellationToken cancellation = default);
}
