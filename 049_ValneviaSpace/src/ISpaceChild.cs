/*
 * Pairs a child object with its parent id and the id of the connecting link.
 */
namespace Valnevia.Space;

public interface ISpaceChild
{
    int LinkId { get; }
    Guid ParentId { get; }
    ISpaceObject Child { get; }
}
