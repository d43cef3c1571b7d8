/*
 * Read-side view of an execution policy with the fields of AddOrUpdateExecutionPolicyArgs plus a
 * Commands list.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Commands.Storage;

public interface ICommandPolicyRecord
{
    Guid Id { get; }
    string Name { get; }
    int MaxDuration { get; }
    int MaxTryCount { get; }
    int RetryDelay { get; }
    ExecutionPriority Priority { get; }
    IReadOnlyList<ICommandRecord> Commands { get; }
}
