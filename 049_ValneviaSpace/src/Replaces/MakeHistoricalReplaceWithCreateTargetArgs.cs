/*
 * Like MakeHistoricalReplaceArgs, but instead of an existing target it carries the type and name
 * of a target object to create, together with the owner and timestamp.
 */
namespace Valnevia.Space.Replaces;

public class MakeHistoricalReplaceWithCreateTargetArgs
{
    public MakeHistoricalReplaceWithCreateTargetArgs(ISpaceObject owner, CreateReplaceTargetArg createTargetArgs, DateTimeOffset timestamp)
    {
        Owner = owner;
        CreateTargetArgs = createTargetArgs;
        Timestamp = timestamp;
    }

    public ISpaceObject Owner { get; }
    public CreateReplaceTargetArg CreateTargetArgs { get; }
    public DateTimeOffset Timestamp { get; }
}
