/*
 * Current value of one object property with its timestamp and quality, its type and definition,
 * and the reader it is reachable through.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpaceProperty
{
    int Id { get; }
    Guid OwnerId { get; }
    object Value { get; }
    DateTimeOffset Timestamp { get; }
    Quality Quality { get; }
    PropertyType Type { get; }
    int DefinitionId { get; }
    IPropertyDefinition Definition { get; }
    ISpaceReader SpaceReader { get; }

}
