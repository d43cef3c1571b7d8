/*
 * Base for command managers that turns per-command Completed and StateChanged events into batched
 * CommandsCompleted and CommandsStateChanged events. PushCommand subscribes to a command's events,
 * and each event is snapshotted into an ObjectCommandState and queued under a lock. One
 * long-running task at a time drains both queues, raising state changes before completions in each
 * pass. The task exits when both queues are empty, and the next enqueue starts a new one. An
 * override of PushCommand must call the base method for that command's events to be batched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valnevia.Commands;
using Valnevia.Services.CommandManager;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Events;
using CommandsCompletedEventArgs = Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs;
using Valnevia.Services.CommandManager.Objects;
using Microsoft.Extensions.Logging;
using Valnevia.Services.Space.Extensions;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.CommandManager;

public abstract class CommandManagerBase : ICommandManager
{
    /// <summary>
    /// Upper bound on snapshots taken from one queue per pass, so 25000 queued states go out as
    /// 20000 and then 5000.
    /// </summary>
    private const int MaxNotificationCount = 20000;

    private readonly object _guard = new object();

    /// <summary>
    /// True while a drain task runs; it is read and written only under _guard, so at most one task
    /// drains at a time.
    /// </summary>
    private bool _notificationThreadWorking;

    private readonly Queue<ObjectCommandState> _notificationCompletedQueue;

    private readonly Queue<ObjectCommandState> _notificationStateChangedQueue;

    private readonly ILogger _logger;

    protected CommandManagerBase(ILogger logger)
    {
        _notificationCompletedQueue = new Queue<ObjectCommandState>();
        _notificationStateChangedQueue = new Queue<ObjectCommandState>();
        _notificationThreadWorking = false;

        _logger = logger;
    }

    public abstract void CancelCommand(int id);

    public abstract bool CanExecute(IObjectCommand command);

    public abstract IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types);

    /// <summary>
    /// Returns true in every case; overrides decide acceptance. Pushing the same command twice
    /// attaches the handlers twice, so each of its events is queued twice.
    /// </summary>
    public virtual bool PushCommand(IObjectCommand command)
    {
        command.Completed += OnCommandCompleted;
        command.StateChanged += OnCommandStateChanged;

        return true;
    }

    public event EventHandler<CommandsCompletedEventArgs> CommandsCompleted;

    public event EventHandler<CommandsStateChangedEventArgs> CommandsStateChanged;

    private void OnCommandStateChanged(object sender, ObjectCommandStateChangedEventArgs e)
    {
        EnqueueNotification(e);
    }

    private void OnCommandCompleted(object sender, ObjectCommandCompleteEventArgs e)
    {
        // Periodic commands (Period > 0) stay subscribed after completing unless the result is
        // Canceled, so their later events are still queued. One-shot commands detach on their
        // first completion.
        if (e.Command.Period > 0)
        {
            if (e.Command.Result == CommandResult.Canceled)
            {
                e.Command.StateChanged -= OnCommandStateChanged;
                e.Command.Completed -= OnCommandCompleted;
            }
        }
        else
        {
            e.Command.StateChanged -= OnCommandStateChanged;
            e.Command.Completed -= OnCommandCompleted;
        }

        EnqueueNotification(e);
    }

    private void EnqueueNotification(ObjectCommandEventArgsBase eventArgs)
    {
        lock (_guard)
        {
            if (eventArgs is ObjectCommandCompleteEventArgs)
            {
                // The snapshot copies the command's values now, so later changes to the command do
                // not alter entries already queued.
                _notificationCompletedQueue.Enqueue(new ObjectCommandState(eventArgs.Command));
            }
            else
            {
                _notificationStateChangedQueue.Enqueue(new ObjectCommandState(eventArgs.Command));
            }

            if (_notificationThreadWorking)
            {
                return;
            }

            // Starting the task and setting the flag happen under the same lock as the drain
            // loop's empty check. An item enqueued just as the task exits therefore either is seen
            // by that task or starts a new one.
            Task.Factory.StartNew(ProcessNotification, TaskCreationOptions.LongRunning);
            _notificationThreadWorking = true;
        }
    }

    private void ProcessNotification()
    {
        while (true)
        {
            IEnumerable<ObjectCommandState> notificationStateChangedQueue;
            IEnumerable<ObjectCommandState> notificationCompletedQueue;

            lock (_guard)
            {
                if (_notificationStateChangedQueue.Count == 0 && _notificationCompletedQueue.Count == 0)
                {
                    _notificationThreadWorking = false;
                    break;
                }

                // Both queues are taken in one locked step; the handlers then run outside the
                // lock, so they never block enqueuing.
                notificationCompletedQueue = Dequeue(_notificationCompletedQueue, MaxNotificationCount);
                notificationStateChangedQueue = Dequeue(_notificationStateChangedQueue, MaxNotificationCount);
            }

            if (notificationStateChangedQueue.Any())
            {
                try
                {
                    // A throwing handler is logged and the loop goes on, so one failure does not
                    // stop delivery of later batches.
                    new CommandsStateChangedEventArgs(notificationStateChangedQueue).Raise(this, ref CommandsStateChanged);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Сбой генерации события изменения состояний команд");
                }
            }

            // A pass with no completions goes straight back to the locked empty check.
            if (!notificationCompletedQueue.Any())
            {
                continue;
            }

            try
            {
                new CommandsCompletedEventArgs(notificationCompletedQueue).Raise(this, ref CommandsCompleted);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Сбой генерации события завершения команд");
            }
        }
    }
        
    /// <summary>
    /// Takes the smaller of the queue length and MaxNotificationCount, in FIFO order.
    /// </summary>
    private IEnumerable<ObjectCommandState> Dequeue(Queue<ObjectCommandState> commandStates, int maxCount)
    {
        var states = new List<ObjectCommandState>();
        var count = commandStates.Count > 0 && commandStates.Count > MaxNotificationCount
            ? MaxNotificationCount
            : commandStates.Count;

        for (var i = 0; i < count; i++)
        {
            var state = commandStates.Dequeue();
            states.Add(state);
        }

        return states;
    }
}
