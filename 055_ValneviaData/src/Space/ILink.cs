
/*
 * Retypes a link's endpoints to the writable IObject, still nullable.
 */
namespace Valnevia.Data.Space;

public interface ILink : IReadOnlyLink
{
    new IObject? From { get; }
    new IObject? To { get; }
}
