/*
 * Holds a running command packet: its id, the state resolvers of its commands, the executing task
 * and the cancellation source that can stop it. The task's completion and Cancel race to dispose
 * that source, and a shared flag lets only the first one do it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Commands;
using Valnevia.Commands.Storage;
using Microsoft.Extensions.Logging;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Commands.CommandsService;

public class PacketExecEnvironment : IPacketExecEnvironment
{
    private CancellationTokenSource _cancellation;
    /// <summary>
    /// Is 0 while the cancellation source is live and 1 once a path has claimed it; the Interlocked
    /// swaps let exactly one path dispose it.
    /// </summary>
    private int _disposed;

    internal PacketExecEnvironment(Guid id, ICommandStateResolver[] stateResolvers, CancellationTokenSource cancellation, Task task)
    {
        _disposed = 0;
        Id = id;

        StateResolvers = stateResolvers ?? throw new ArgumentNullException(nameof(stateResolvers));
        _cancellation = cancellation ?? throw new ArgumentNullException(nameof(cancellation));
        ExecutingTask = task ?? throw new ArgumentNullException(nameof(cancellation));
        // If the task ends first, this continuation disposes the source and later Cancel calls do
        // nothing. If Cancel runs first, this continuation finds the flag already set and skips.
        ExecutingTask.ContinueWith(t => { if (Interlocked.CompareExchange(ref _disposed, 1, 0) == 0) _cancellation.Dispose(); }).ConfigureAwait(false);
    }

    public void Cancel()
    {
        if (Interlocked.CompareExchange(ref _disposed, 1, 0) == 0)
        {
            _cancellation.Cancel();
            _cancellation.Dispose();
        }
    }

    public Guid Id { get; }

    public ICommandStateResolver[] StateResolvers { get; }

    public Task ExecutingTask { get; }

    public event EventHandler<CommandState> CommandStateChanged;
}
