namespace Valnevia.Space;

/// <summary>
/// Maps an original object id to its copy's id, with a result code.
/// </summary>
public interface ISpaceObjectCopyResult
{
    Guid OriginalObjectId { get; }
    Guid NewObjectId { get; }
    SpaceWriteResultCodes Result { get; }
}
