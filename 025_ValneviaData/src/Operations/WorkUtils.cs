/*
 * Runs an action on the thread pool and turns the progress values read from a channel into an
 * async sequence. When the work succeeds without reaching progress 1, the sequence ends with a
 * final value of 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace Valnevia.Data.Operations;

public static class WorkUtils
{
    public static async IAsyncEnumerable<OperationProgress> DoWorkAsync(Action action, ChannelReader<OperationProgress> stateReader, [EnumeratorCancellation] CancellationToken cancellation)
    {
        Task workTask = Task.Run(action);
        OperationProgress? last = null;

        // By precedence this reads as (not cancelled and still running) or faulted, so a fault
        // enters the loop and is reported below.
        while (!cancellation.IsCancellationRequested && !workTask.IsCompleted || workTask.Exception != null)
        {
            Task[] tasks =
            [
                 workTask,
                 stateReader.ReadAsync(cancellation).AsTask()
            ];

            // ReSharper disable once MethodSupportsCancellation
            await Task.WhenAny(tasks).ConfigureAwait(false);

            if (workTask.Exception != null)
            {
                // A failure becomes progress 1 carrying the AggregateException message, and the
                // final value is skipped.
                yield return new OperationProgress(workTask.Exception.Message, 1);
                yield break;
            }

            if (tasks[1].IsCompletedSuccessfully)
            {
                last = ((Task<OperationProgress>)tasks[1]).Result;
                yield return last.Value;
            }
        }

        OperationProgress state;
        // Drains values still buffered once the work ends or the token is cancelled.
        while (stateReader.TryRead(out state))
        {
            last = state;
            yield return state;
        }

        if (!workTask.IsFaulted && (last == null || last.Value.Progress < 1))
            yield return new OperationProgress(string.Empty, 1);
    }
}
