/*
 * Immutable record of one replace: the link id, the owner and target ids, the Start and End of the
 * span, and a coefficient. It holds the same span fields as ISpaceLinkHistory, plus the two object
 * ids that the link connects.
 */
namespace Valnevia.Space.Replaces;

public class HistoricalReplace
{
    public HistoricalReplace(int linkId, Guid ownerId, Guid targetId, DateTimeOffset start, DateTimeOffset end, double coef)
    {
        LinkId = linkId;
        OwnerId = ownerId;
        TargetId = targetId;
        Start = start;
        End = end;
        Coef = coef;
    }

    public int LinkId { get; }
    public Guid OwnerId { get; }
    public Guid TargetId { get; }
    public DateTimeOffset Start { get; }
    public DateTimeOffset End { get; }
    public double Coef { get; }
}
