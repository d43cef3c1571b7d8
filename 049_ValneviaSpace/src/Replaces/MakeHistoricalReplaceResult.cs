/*
 * Result of a replace call; it carries no data, and the subclass adds a created target id.
 */
namespace Valnevia.Space.Replaces;

public class MakeHistoricalReplaceResult
{
    public MakeHistoricalReplaceResult()
    {
    }
   
}
