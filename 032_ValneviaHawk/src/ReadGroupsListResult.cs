using System;
using System.Collections.Generic;

namespace Valnevia.Hawk;

/// <summary>
/// Result record for read groups list operation
/// </summary>
/// <param name="CommResult">Communication result</param>
/// <param name="GroupsIds">The list of group identifiers</param>
/// <param name="Timestamp">The timestamp of the operation result</param>
/// <param name="ReadResult">Read operation result code</param>
public sealed record ReadGroupsListResult(
    CommunicationResult CommResult,
    IReadOnlyList<GroupId> GroupsIds,
    DateTimeOffset Timestamp,
    ReadGroupsListResultCode ReadResult)
    : ResultBase(CommResult);
