/*
 * Emulates a UI dispatcher with one background thread that takes jobs from a blocking queue and
 * runs them in the order they were added. Each queued action carries a TaskCompletionSource, which
 * the loop completes with the outcome or the exception. The RunAsyncIfNeed overloads skip the
 * queue and run directly when they are already on that thread.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia
{
    public partial class DispatcherHelperMock : IDispatcherHelper
    {
        public static DispatcherHelperMock Instance { get; } = new();
        
        private readonly Thread _uiThread;
        /// <summary>
        /// Take in the loop blocks while this collection is empty.
        /// </summary>
        private readonly BlockingCollection<object?> _jobs = new();

        private DispatcherHelperMock()
        {
            _uiThread = new Thread(UiThreadLoop) {Name = "UI thread mock", IsBackground = true};
            _uiThread.Start();
        }

        public void Invoke(Action action)
        {
            // Continuations on the returned task run asynchronously, so awaiting callers do not
            // run inline on the loop thread and delay later jobs.
            TaskCompletionSource tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
            ActionJob job = new(action, tcs);
            _jobs.Add(job);
            
            // Blocks the caller until the loop has run the action. An exception from the action
            // comes back wrapped in an AggregateException.
            tcs.Task.Wait();
        }

        public Task RunAsync(Action action)
        {
            TaskCompletionSource tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
            ActionJob job = new(action, tcs);
            _jobs.Add(job);

            return tcs.Task;
        }

        public Task RunAsyncIfNeed(Action action)
        {
            if (Thread.CurrentThread == _uiThread)
            {
                action();
                return Task.CompletedTask;
            }

            TaskCompletionSource tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
            ActionJob job = new(action, tcs);
            _jobs.Add(job);

            return tcs.Task;
        }

        public Task RunAsyncIfNeed(Func<Task> action)
        {
            if (Thread.CurrentThread == _uiThread)
            {
                return action();
            }

            // The completion source holds the task returned by action. Unwrap gives a task that
            // finishes when that inner task does, or faults if action threw synchronously.
            TaskCompletionSource<Task> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
            AsyncJob job = new(action, tcs);
            _jobs.Add(job);

            return tcs.Task.Unwrap();
        }

        private void UiThreadLoop()
        {
            while (true)
            {
                var job = _jobs.Take();
                if (job is ActionJob j1)
                {
                    try
                    {
                        j1.action();
                        j1.Tcs.SetResult();
                    }
                    catch (Exception ex)
                    {
                        j1.Tcs.SetException(ex);
                    }
                }
                else if (job is AsyncJob j2)
                {
                    try
                    {
                        var task = j2.func();
                        // Only the synchronous part of func runs before the loop moves on to the
                        // next job.
                        j2.Tcs.SetResult(task);
                    }
                    catch (Exception ex)
                    {
                        j2.Tcs.SetException(ex);
                    }
                }
                else
                {
                    throw new InvalidOperationException("Unknown job type.");
                }
            }
        }
    }
}
