/*
 * Write side of the command store, fed by the Args classes: commands and their state entries are
 * added in batches, commands are marked completed by id, and execution policies are added, updated
 * or deleted by id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Commands.Storage;

public interface ICommandsWriter
{
    Task AddCommandsAsync(IEnumerable<AddCommandArgs> args, CancellationToken cancellation = default);

    Task AddCommandsStatesAsync(IEnumerable<AddExecutionStateArgs> args, CancellationToken cancellation = default);
    Task CompleteCommandsAsync(IEnumerable<Guid> commandIds, CancellationToken cancellation = default);
    Task AddOrUpdateExecutionPoliciesAsync(AddOrUpdateExecutionPolicyArgs[] args, CancellationToken cancellation = default);
    Task DeleteExecutionPoliciesAsync(Guid[] ids, CancellationToken cancellation = default);
}
