/*
 * A hand-made awaiter for work without a result, which awaits the object itself. Complete marks it
 * done and runs the stored continuation, and GetResult rethrows any exception given to
 * Complete(Exception). Refresh clears the flag and the exception so the instance can be awaited
 * again.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.ResourceScheduler;

public class Awaitable : INotifyCompletion
{
    private volatile bool _isCompleted;
    private Action? _continuation;
    private Exception? _exception;

    public void OnCompleted(Action continuation)
    {
        Interlocked.Exchange(ref _continuation, continuation);
        // Covers the case where Complete ran first; exchanging to null lets only one caller invoke
        // the continuation.
        if (_isCompleted)
        {
            Interlocked.Exchange(ref _continuation, null)?.Invoke();
        }
    }

    public void GetResult()
    {
        _continuation = null;
        if (_exception != null)
        {
            throw _exception;
        }
    }

    public virtual void Complete()
    {
        _isCompleted = true;
        Interlocked.Exchange(ref _continuation, null)?.Invoke();
    }
    
    public virtual void Complete(Exception exception)
    {
        _exception = exception;
        Complete();
    }

    public virtual void Refresh()
    {
        _isCompleted = false;
        _exception = null;
    }
    
    public Awaitable GetAwaiter()
    {
        return this;
    }
    
    public virtual bool IsCompleted { get; }
}
