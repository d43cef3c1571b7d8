/*
 * Query side of the command store: commands are selected by CommandsFilter, states by
 * ExecutionStatesFilter, arguments by command ids and policies by policy ids, with most reads
 * streamed as IAsyncEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Valnevia.Commands.Storage;

public interface ICommandsReader
{
    IAsyncEnumerable<ICommandRecord> GetCommandsAsync(CommandsFilter filter, bool withArguments, CancellationToken cancellation = default);
    /// <summary>
    /// Synchronous counterpart of GetCommandsAsync that returns a finished list and takes no
    /// cancellation token.
    /// </summary>
    IReadOnlyList<ICommandRecord> GetCommands(CommandsFilter filter, bool withArguments);

    IAsyncEnumerable<IExecutionStateRecord> GetExecutionStatesAsync(ExecutionStatesFilter filter, bool withStateValues = false, CancellationToken cancellation = default);

    IAsyncEnumerable<ICommandArgument> GetCommandsArgumentsAsync(Guid[] commandsIds, CancellationToken cancellation = default);

    /// <summary>
    /// Without ids (null) every policy is read.
    /// </summary>
    IAsyncEnumerable<ICommandPolicyRecord> GetExecutionPoliciesAsync(Guid[] executionPoliciesIds = null, bool withCommands = false, CancellationToken cancellation = default);
}
