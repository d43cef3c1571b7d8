/*
 * Pairs a parent object with the child id and the id of the link between them.
 */
namespace Valnevia.Space;

public interface ISpaceParent
{
    int LinkId { get; }
    Guid ChildId { get; }
    ISpaceObject Parent { get; }
}
