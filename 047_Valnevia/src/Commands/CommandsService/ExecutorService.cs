/*
 * Runs one client command to completion under a policy. It resolves the target space object and
 * builds an ObjectCommand, then waits for a scheduler slot for the command's queue. It then pushes
 * the command to the command manager and repeats attempts until one succeeds or the try count runs
 * out. All of this happens within a single MaxDuration deadline. Progress is reported through the
 * shared CommandStateResolver, whose IsCompleted flag also tells the cancellation callback whether
 * the work has already finished. Each catch fails the scheduler queue, records a final result on
 * the command when one was built, and rethrows. The finally block hands the handle back and marks
 * the resolver completed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valnevia.Commands;
using Valnevia.ResourceScheduler;
using Valnevia.Services.CommandManager;
using Valnevia.Services.Space;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Commands.CommandsService;

public class ExecutorService
{
    /// <summary>
    /// Scheduler keyed by command queue id; its comparer orders ExecutionPriority values by their
    /// own CompareTo.
    /// </summary>
    private AsyncResourceScheduler<Guid, ExecutionPriority> _resourceScheduler;

    private ICommandManager _commandManager;

    private readonly ISpace _space;

    /// <summary>
    /// Turns policy MaxDuration and RetryDelay into milliseconds for CancelAfter and Task.Delay, so
    /// MaxDuration 30 gives a 30000 ms deadline.
    /// </summary>
    private const int TimeoutMultiplier = 1000;

    public ExecutorService(ISpace space, ICommandManager commandManager)
    {            
        _space = space ?? throw new ArgumentNullException(nameof(space));
        _commandManager = commandManager ?? throw new ArgumentNullException(nameof(commandManager));

        _resourceScheduler = new AsyncResourceScheduler<Guid, ExecutionPriority>(
        (left, right) => left.CompareTo(right));
    }

    public async Task Run(Command command, CommandPolicy policy, CommandStateResolver commandStateResolver, CancellationToken cancellation)
    {
        ObjectCommand objectCommand = null;

        // Linked to the caller's token, so either the caller or the MaxDuration timer cancels
        // everything below. The catch filter and the checks after each await compare the two
        // sources to tell a timeout from a caller cancellation.
        using var policyCts = CancellationTokenSource.CreateLinkedTokenSource(cancellation);
        
        // Stays null if anything fails before Take, and is passed to ReturnToPool in finally
        // either way.
        object wHandle = null;
        try
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (commandStateResolver is null)
            {
                throw new ArgumentNullException(nameof(commandStateResolver));
            }

            if (policy.Equals(null))
            {
                policy = CommandPolicy.Default;
            }

            // Building the command can throw for an unknown target or a missing CIM command;
            // objectCommand is then still null, and the catches skip SetStateSilent through their
            // null-conditional calls.
            objectCommand = CreateInternalCommand(command, policy);
            commandStateResolver.Command = objectCommand;
            RefreshCommand(objectCommand);
            commandStateResolver.NotifyStateChanged();

            // The one deadline covers the wait for the slot, every attempt and every retry delay;
            // it is not reset for each attempt.
            policyCts.CancelAfter(policy.MaxDuration * TimeoutMultiplier);

            var awaitable = _resourceScheduler.Take(command.CommandQueueId, policy.Priority, policyCts.Token);
            wHandle = awaitable.Result;
            try
            {
                await awaitable;
            }
            catch (OperationCanceledException) when (policyCts.IsCancellationRequested && !cancellation.IsCancellationRequested)
            {
                // MaxDuration ran out while waiting for the slot.
                throw new TimeoutException("Превышено максимальное время выполнения команды");
            }
                
            // Attempt 0 runs at once, and each later attempt first waits RetryDelay seconds. With
            // MaxTryCount 3 and RetryDelay 5, up to two 5000 ms delays fall inside the same
            // deadline.
            for (var i = 0; i < policy.MaxTryCount; ++i)
            {
                if (i > 0)
                {
                    // The empty continuation swallows the delay's cancellation. The two checks
                    // below then decide whether the caller cancelled (OperationCanceledException)
                    // or the deadline passed (TimeoutException).
                    await Task.Delay(policy.RetryDelay * TimeoutMultiplier, policyCts.Token).ContinueWith(_ => { }, TaskScheduler.Default);
                    cancellation.ThrowIfCancellationRequested();
                    if (policyCts.Token.IsCancellationRequested)
                    {
                        throw new TimeoutException("Превышено максимальное время выполнения команды");
                    }
                    // Resets the command before it is pushed again, so the new attempt starts at
                    // progress 0 with a Retry result.
                    RefreshCommand(objectCommand);
                    commandStateResolver.NotifyStateChanged();
                }

                // A rejected push or an immediate Failed result ends the run with no further
                // retries, and the command's State text becomes the exception message.
                if (!_commandManager.PushCommand(objectCommand) || objectCommand.Result == Valnevia.Commands.CommandResult.Failed)
                {
                    throw new InvalidOperationException(objectCommand.State);
                }

                if (i == 0)
                {
                    // Registered only on the first attempt. When the deadline or the caller fires,
                    // the callback asks the manager to cancel this command by id, unless Run has
                    // already marked the resolver completed.
                    policyCts.Token.Register(() =>
                    {
                        if (commandStateResolver.IsCompleted)
                        {
                            return;
                        }

                        _commandManager.CancelCommand(objectCommand.Id);
                    });
                }

                commandStateResolver.NotifyStateChanged();

                // ObjectCommand is awaited directly; the checks after it turn a cancellation that
                // arrived during the attempt into the matching exception.
                await objectCommand;
                cancellation.ThrowIfCancellationRequested();
                    
                if (policyCts.Token.IsCancellationRequested)
                {
                    throw new TimeoutException("Превышено максимальное время выполнения команды");
                }
                    
                // Any other result moves on to the next attempt. After the last attempt only Error
                // is turned into an exception, so other non-success results return normally.
                if (objectCommand.Result == CommandResult.Success)
                {
                    break;
                }
            }

            if (objectCommand.Result == CommandResult.Error)
            {
                throw new CommandException(objectCommand.State);
            }
        }
        catch (OperationCanceledException e)
        {                
            // Cancellation keeps the current progress and the command's own State text, and uses
            // the exception message only when State is blank.
            _resourceScheduler.FailResourceQueue(command.CommandQueueId, e);

            if (objectCommand is not null)
            {
                var state = string.IsNullOrWhiteSpace(objectCommand.State) ? e.Message : objectCommand.State;
                objectCommand.SetStateSilent(objectCommand.Progress, state, CommandResult.Canceled);
            }
            throw;
        }
        catch (InvalidOperationException ex)
        {
            _resourceScheduler.FailResourceQueue(command.CommandQueueId, ex);

            // A rejected or Failed push is recorded as Failed with progress reset to 0. The
            // catches below instead mark the command Error at CompletedPercent.
            objectCommand?.SetStateSilent(0, ex.Message, CommandResult.Failed);

            throw;
        }
        catch (TimeoutException te)
        {
            _resourceScheduler.FailResourceQueue(command.CommandQueueId, te);

            objectCommand?.SetStateSilent(CommandState.CompletedPercent, te.Message, CommandResult.Error);

            throw;
        }
        catch (CommandException ce)
        {
            _resourceScheduler.FailResourceQueue(command.CommandQueueId, ce);

            objectCommand?.SetStateSilent(CommandState.CompletedPercent, ce.Message, CommandResult.Error);

            throw;
        }
        catch (Exception e)
        {
            _resourceScheduler.FailResourceQueue(command.CommandQueueId, e);

            objectCommand?.SetStateSilent(CommandState.CompletedPercent, e.Message, CommandResult.Error);
            throw;
        }
        finally
        {
            // Runs on success and on every failure. IsCompleted is set before the final
            // notification, so listeners and the cancel callback see the finished state.
            _resourceScheduler.ReturnToPool(command.CommandQueueId, wHandle);
            commandStateResolver.IsCompleted = true;
            commandStateResolver.NotifyStateChanged();
        }
    }

    /// <summary>
    /// Resolves the global TargetId to a space object and builds the ObjectCommand for it. Throws
    /// ArgumentException when no object matches, and CommandException when a CIM command has no
    /// matching instance.
    /// </summary>
    private ObjectCommand CreateInternalCommand(
        Command command,
        CommandPolicy policy)
    {
        var targetObject = _space.GetObjectsByGlobalIds(new[] { command.TargetId }).FirstOrDefault();
        if (targetObject is null)
        {
            throw new ArgumentException(nameof(command.TargetId));
        }

        var definition = command.Type.GetCommandDefinition(_space.Dictionary);
        if (definition.IsCimCommand())
        {
            // Если команда предназначена для конечного устройства, нужно найти у таргетной СО, объект
            // базирующийся на соответствующем определении.
            targetObject = targetObject.GetCimCommandInstance(command.Type);

            if (targetObject is null)
                throw new CommandException($"Не найдена cim-команда Type='{command.Type}' у объекта ID='{command.TargetId}'");
        }

        return (ObjectCommand)ObjectCommandFactory.CreateEx(
            _space,
            targetObject.Id,
            targetObject.Definition.ID,
            command.Type,
            command.Arguments.Select(a => ((int)a.ArgumentType, a.Value)),
            0,
            policy.Priority);
    }

    /// <summary>
    /// Sets progress 0, empty state text and a Retry result without raising events, then calls
    /// Refresh; used before the first push and before each retry.
    /// </summary>
    private void RefreshCommand(ObjectCommand command)
    {
        command.SetStateSilent(0d, string.Empty, CommandResult.Retry);
        command.Refresh();
    }
}
