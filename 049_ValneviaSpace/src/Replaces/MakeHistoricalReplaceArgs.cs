/*
 * Owner, target and a timestamp for one replace, passed to the make and delete replace calls.
 */
namespace Valnevia.Space.Replaces;

public class MakeHistoricalReplaceArgs
{
    public MakeHistoricalReplaceArgs(ISpaceObject owner, ISpaceObject target, DateTimeOffset timestamp)
    {
        Owner = owner;
        Target = target;
        Timestamp = timestamp;
    }

    public ISpaceObject Owner { get; }
    public ISpaceObject Target { get; }
    public DateTimeOffset Timestamp { get; }
}
