/*
 * Extensions that let a caller stop awaiting a task on cancellation or timeout without stopping
 * the task itself, plus a fire-and-forget helper. Each race completes a TaskCompletionSource from
 * a token callback and uses Task.WhenAny.
 */
namespace Valnevia.Swift.RCD.BLE.Extensions;

public static class TaskExtensions
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    public static async Task<T> WithCancellation<T>(this Task<T> sourceTask, CancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource<T>();
        // If the token is already cancelled, Register runs the callback at once, so the race ends
        // immediately with OperationCanceledException.
        cancellationToken.Register(() => tcs.SetResult(default));
        if (await Task.WhenAny(sourceTask, tcs.Task) == tcs.Task)
        {
            cancellationToken.ThrowIfCancellationRequested();
        }

        // The source finished first; awaiting it again returns its value or rethrows its own
        // exception rather than an AggregateException.
        return await sourceTask;
    }

    public static async Task<T> WithCancellationAndTimeout<T>(this Task<T> sourceTask, CancellationToken cancellationToken, TimeSpan timeout)
    {
        var cancelationTcs = new TaskCompletionSource<T>();
        cancellationToken.Register(() => cancelationTcs.SetResult(default));
        // A timer task that completes after the timeout; if it wins, TimeoutException is thrown
        // while sourceTask keeps running.
        var timeoutTask = Task.Run(async () =>
        {
            await Task.Delay(timeout);
        });

        var completedTask = await Task.WhenAny(sourceTask, cancelationTcs.Task, timeoutTask);
        if (completedTask == cancelationTcs.Task)
        {
            cancellationToken.ThrowIfCancellationRequested();
        }
        else if (completedTask == timeoutTask)
        {
            throw new TimeoutException();
        }

        return await sourceTask;
    }


    public static async Task WithCancellation(this Task sourceTask, CancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource<object?>();
        cancellationToken.Register(() => tcs.SetResult(null));
        if (await Task.WhenAny(sourceTask, tcs.Task) == tcs.Task)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return;
        }

        await sourceTask;
    }

    /// <summary>
    /// поджигает и забывает
    /// </summary>
    /// <param name="task"></param>
    public static async void FireAndForget(this Task task)
    {
        try
        {
            // Because this runs inside async void, every exception must be caught here:
            // cancellations are dropped silently and anything else is logged through NLog.
            await task.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {

        }
        catch (Exception ex)
        {
            Logger.Error(ex);
        }
    }
}
