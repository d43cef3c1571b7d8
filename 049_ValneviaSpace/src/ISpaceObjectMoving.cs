namespace Valnevia.Space;

/// <summary>
/// Result of moving one object: old link, new link, date and result code.
/// </summary>
public interface ISpaceObjectMoving
{
    int OldLinkId { get; }
    int NewLinkId { get; }
    DateTimeOffset MovingDate { get; }
    Guid MovingObjId { get; }
    SpaceWriteResultCodes Result { get; }
}
