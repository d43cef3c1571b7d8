/*
 * Immutable input for ICommandsWriter.AddCommandsStatesAsync, describing one state entry of a
 * command with its timestamp, reason and any result values.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Commands.Storage;

public class AddExecutionStateArgs
{
    public AddExecutionStateArgs(
        Guid commandId,
        DateTimeOffset timestamp,
        CommandResultEx state,
        CommandStateReason reason,
        params ResultValueArgs[] values)
    {
        CommandId = commandId;
        Timestamp = timestamp;
        State = state;
        Reason = reason;
        // An explicit null for values becomes an empty list, so Values is never null.
        Values = values ?? [];
    }

    public Guid CommandId { get; }
    public DateTimeOffset Timestamp { get; }
    public CommandResultEx State { get; }
    public CommandStateReason Reason { get; }
    public IReadOnlyList<ResultValueArgs> Values { get; }
}
