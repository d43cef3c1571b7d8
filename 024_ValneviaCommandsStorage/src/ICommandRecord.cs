/*
 * Read-side view of a stored command, mirroring AddCommandArgs plus a Completed flag;
 * LoadedWithArguments sits beside Arguments, matching the withArguments option on ICommandsReader.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Commands.Storage;

public interface ICommandRecord
{
    Guid CommandId { get; }
    Guid CommandPacketId { get; }
    CommandType Type { get; }
    Guid TargetObjectId { get; }
    Guid CommandQueueId { get; }
    DateTimeOffset BirthTime { get; }
    Guid UserId { get; }
    Guid ExecutionPolicyId { get; }
    bool LoadedWithArguments { get; }
    IReadOnlyList<ICommandArgument> Arguments { get; }
    bool Completed { get; }
}
