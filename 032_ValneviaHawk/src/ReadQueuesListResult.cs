using System;
using System.Collections.Generic;

namespace Valnevia.Hawk;

/// <summary>
/// Result record for read queues list operation
/// </summary>
/// <param name="CommResult">Communication result</param>
/// <param name="QueuesIds">The list of queue identifiers</param>
/// <param name="Timestamp">The timestamp of the operation result</param>
/// <param name="ReadResult">Read operation result code</param>
public sealed record ReadQueuesListResult(
    CommunicationResult CommResult,
    IReadOnlyList<QueueId> QueuesIds,
    DateTimeOffset Timestamp,
    ReadQueuesListResultCode ReadResult)
    : ResultBase(CommResult);
