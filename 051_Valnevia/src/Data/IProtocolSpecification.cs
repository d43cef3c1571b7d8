/*
 * Pairs a protocol name with its specification text for a property definition.
 */
namespace Valnevia.Data;

public interface IProtocolSpecification
{
    string Protocol { get; }
    string Specification { get; }
}
