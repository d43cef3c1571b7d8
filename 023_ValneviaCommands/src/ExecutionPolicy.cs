using System;

namespace Valnevia.Commands;

/// <summary>
/// Execution policy of commands: the longest run, the number of tries, the pause between tries and
/// the queue priority (stored by the commands storage in whole seconds).
/// </summary>
public sealed record ExecutionPolicy(Guid Id, string Name, TimeSpan MaxDuration, int MaxTryCount, TimeSpan RetryDelay, ExecutionPriority Priority);
