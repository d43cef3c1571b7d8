/*
 * Executor contract: push a command and get its CommandResult, stream the commands matching a
 * CommandsFilter, cancel by id, and observe the events of ICommandsEvents.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Commands
{    
    public interface ICommandsExecutor : ICommandsEvents
    {
        Task<CommandResult> PushCommandAsync(Command command, CancellationToken cancellation = default);
        IAsyncEnumerable<Command> GetCommandsAsync(CommandsFilter filter, CancellationToken cancellation = default);
        Task CancelCommandAsync(Guid commandId, CancellationToken cancellation = default);
    }
}
