/*
 * Immutable input for ICommandsWriter.AddOrUpdateExecutionPoliciesAsync, carrying a policy's
 * identifier, name, limits and priority.
 */
using System;

namespace Valnevia.Commands.Storage;

public class AddOrUpdateExecutionPolicyArgs
{
    public AddOrUpdateExecutionPolicyArgs(Guid id, string name, int maxDuration, int maxTryCount, int retryDelay, ExecutionPriority priority)
    {
        Id = id;
        // An empty or whitespace-only name is also rejected with ArgumentNullException, not only
        // null; the numeric limits are stored with no range check.
        Name = string.IsNullOrWhiteSpace(name) ? throw new ArgumentNullException(nameof(name)) : name;
        MaxDuration = maxDuration;
        MaxTryCount = maxTryCount;
        RetryDelay = retryDelay;
        Priority = priority;
    }

    public Guid Id { get; }
    public string Name { get; }
    public int MaxDuration { get; }
    public int MaxTryCount { get; }
    public int RetryDelay { get; }
    public ExecutionPriority Priority { get; }
}
