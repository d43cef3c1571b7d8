/*
 * One past value of a property, with its timestamp and quality.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpacePropertyHistory
{
    int PropertyId { get; }
    object Value { get; }
    DateTimeOffset Timestamp { get; }
    Quality Quality { get; }

}
