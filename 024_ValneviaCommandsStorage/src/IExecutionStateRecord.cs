/*
 * Read-side view of one state entry, mirroring AddExecutionStateArgs; LoadedWithValues sits beside
 * Values, matching withStateValues on GetExecutionStatesAsync.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Commands.Storage;

public interface IExecutionStateRecord
{
    Guid CommandId { get; }
    CommandResultEx State { get; }
    DateTimeOffset Timestamp { get; }
    CommandStateReason Reason { get; }
    bool LoadedWithValues { get; }
    IReadOnlyList<IResultValue> Values { get; }
}
