/*
 * Type and name of the target object that a replace creates, carried by
 * MakeHistoricalReplaceWithCreateTargetArgs.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Replaces;

public class CreateReplaceTargetArg
{
    public CreateReplaceTargetArg(ObjectConsts what, string name)
    {
        What = what;
        Name = name;
    }

    public ObjectConsts What { get; }
    public string Name { get; }
}
