/*
 * Replace result that also returns the id of the target object created for it.
 */
namespace Valnevia.Space.Replaces;

public class MakeHistoricalReplaceWithCreateTargetResult: MakeHistoricalReplaceResult
{
    public MakeHistoricalReplaceWithCreateTargetResult(Guid createdTargetId)
    {
        CreatedTargetId = createdTargetId;
    }

    public Guid CreatedTargetId { get; }
}
