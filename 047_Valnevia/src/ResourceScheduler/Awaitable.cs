/*
 * The result-carrying counterpart of the non-generic awaiter. Callers set Result or Exception and
 * then call Complete to resume the awaiting code, and a supplied cancellation token also calls
 * Complete when it is cancelled.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.ResourceScheduler;

public class Awaitable<TResult> : INotifyCompletion
{
    private volatile bool _isCompleted;
    private Action? _continuation;
    private CancellationToken _cancellationToken;

    public Awaitable()
    {}
    
    public Awaitable(CancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
        // Register runs Complete at once if the token is already cancelled, so such an instance
        // starts out completed.
        _cancellationToken.Register(Complete);
    }

    public void OnCompleted(Action continuation)
    {
        Interlocked.Exchange(ref _continuation, continuation);
        if (_isCompleted)
        {
            Interlocked.Exchange(ref _continuation, null)?.Invoke();
        }
    }

    public TResult GetResult()
    {
        _continuation = null;
        if (Exception != null)
        {
            throw Exception;
        }
        // A stored Exception wins over cancellation; only without one does a cancelled token throw
        // OperationCanceledException.
        _cancellationToken.ThrowIfCancellationRequested();
        return Result!;
    }

    public virtual void Complete()
    {
        _isCompleted = true;
        Interlocked.Exchange(ref _continuation, null)?.Invoke();
    }
    
    public Awaitable<TResult> GetAwaiter()
    {
        return this;
    }
    
    public virtual bool IsCompleted { get; }
    public Exception? Exception { get; set; }
    public TResult? Result { get; set; }
}
