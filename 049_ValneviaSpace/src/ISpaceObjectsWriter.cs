/*
 * Batch writes for objects: adding roots and linked children, updating, deleting and copying, plus
 * Can checks that return a flag and a message per object. AddObjectsAsync returns ISpaceChild
 * records, so each new object comes back with its parent id and link id. Copy results pair each
 * original id with the new id and a result code.
 */
namespace Valnevia.Space;

public interface ISpaceObjectsWriter
{
    Task<IReadOnlyList<ISpaceObject>> AddRootsAsync(IReadOnlyList<AddRootArg> addArgs, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceChild>> AddObjectsAsync(IReadOnlyList<AddObjectArg> addArgs, CancellationToken cancellation = default);
    Task<int> UpdateObjectsAsync(IReadOnlyList<UpdateObjectArg> updateArgs, CancellationToken cancellation = default);
    /// <summary>
    /// Takes the same arguments as UpdateObjectsAsync but returns an UpdateSpaceObjectsResult
    /// instead of an int.
    /// </summary>
    Task<UpdateSpaceObjectsResult> UpdateObjectsExAsync(IReadOnlyList<UpdateObjectArg> updateArgs, CancellationToken cancellation = default);
    Task<int> DeleteObjectsAsync(IReadOnlyList<ISpaceObject> objects, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObjectCopyResult>> CopyObjectsAsync(IReadOnlyList<CopyObjectArg> args, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObjectCanCopyResult>> CanCopyObjectsAsync(IReadOnlyList<CanCopyObjectsArg> args, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObjectCanMoveResult>> CanMoveObjectsAsync(IReadOnlyList<CanMoveObjectsArg> args, CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpaceObjectCanDeleteResult>> CanDeleteObjectsAsync(IReadOnlyList<CanDeleteObjectsArg> args, CancellationToken cancellation = default);
}
