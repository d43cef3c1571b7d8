/*
 * Read-side view of one result value, carrying its command id and timestamp.
 */
using System;

namespace Valnevia.Commands.Storage;

public interface IResultValue
{
    Guid CommandId { get; }
    DateTimeOffset Timestamp { get; }
    ResultArgType Type { get; }
    object Value { get; }
}
