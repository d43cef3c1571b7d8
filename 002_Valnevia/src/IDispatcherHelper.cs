/*
 * Contract for sending work to a UI thread: queued, queued only when off that thread, or blocking
 * until it is done.
 */
using System;
using System.Threading.Tasks;

namespace Valnevia
{
    public interface IDispatcherHelper
    {
        Task RunAsync(Action action);
        Task RunAsyncIfNeed(Action action);
        Task RunAsyncIfNeed(Func<Task> action);
        void Invoke(Action action);
    }
}
