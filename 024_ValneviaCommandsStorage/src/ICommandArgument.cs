/*
 * Read-side view of one stored argument, tied to its command by CommandId.
 */
using System;

namespace Valnevia.Commands.Storage;

public interface ICommandArgument
{
    Guid CommandId { get; }
    CommandArgumentType Type { get; }
    object Value { get; }
}
