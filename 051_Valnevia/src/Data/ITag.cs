/*
 * A tag identified by TagID, with a name and description.
 */
namespace Valnevia.Data;

public interface ITag
{
    TagID ID { get; }
    string Name { get; }
    string Description { get; }
}
