/*
 * Immutable input for ICommandsWriter.AddCommandsAsync: the constructor copies each identifier,
 * the command type, birth time and argument list into get-only properties, so one instance
 * describes one command to be stored.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Commands.Storage;

public class AddCommandArgs
{
    public AddCommandArgs(
        Guid commandId,
        Guid commandPacketId,
        Guid commandQueueId,
        CommandType commandType,
        Guid targetId,
        DateTimeOffset birthTime,
        Guid userId,
        Guid executionPolicyId,
        params CommandArgumentArgs[] arguments)
    {
        CommandId = commandId;
        CommandPacketId = commandPacketId;
        CommandQueueId = commandQueueId;
        CommandType = commandType;
        TargetId = targetId;
        BirthTime = birthTime;
        UserId = userId;
        ExecutionPolicyId = executionPolicyId;
        // An explicit null passed for the params array still becomes an empty list, so Arguments
        // is never null; a non-null array is kept as given.
        Arguments = arguments ?? [];
    }

    public Guid CommandId { get; }
    public Guid CommandPacketId { get; }
    public Guid CommandQueueId { get; }
    public CommandType CommandType { get; }
    public Guid TargetId { get; }
    public DateTimeOffset BirthTime { get; }
    public Guid UserId { get; }
    public Guid ExecutionPolicyId { get; }
    public IReadOnlyList<CommandArgumentArgs> Arguments { get; }
}
