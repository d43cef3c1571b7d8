/*
 * Items passed to Enqueue are drained by one background task, which offers each item in turn to
 * every registered BatchTaskContext. Each context filters items with its predicate and collects
 * accepted ones in a caller-supplied fixed array. It hands the filled prefix to its callback when
 * the array is full or when the item just taken left the queue empty. Add and remove change the
 * context list under its lock and set a flag, and the worker copies the list only when that flag
 * is set. Dispose cancels the token; a running worker then clears the contexts and the queue and
 * disposes the token source.
 */
using System.Diagnostics.CodeAnalysis;

namespace MireRio.Manager.Connections.Model;

public class BatchProcessor<T> : IDisposable
{
    public class BatchTaskContext
    {
        public delegate void BatchProcessTask(IEnumerable<T> items, int count);

        public delegate bool BatchProcessTaskNeedAddItem(T item);

        public delegate bool BatchProcessTaskRunCondition();

        public delegate void OnBatchProcessingError(Exception ex);

        private readonly BatchProcessTask _processBatch;
        private readonly BatchProcessTaskNeedAddItem _needAddItemToBatchCondition;
        private readonly OnBatchProcessingError? _onBatchProcessingError;
        private int _bufferPointer;

        private T[] _buffer { get; }

        public BatchTaskContext(T[] buffer, BatchProcessTask processBatch, BatchProcessTaskNeedAddItem needAddItemToBatchCondition, OnBatchProcessingError? onBatchProcessingError = null)
        {
            _buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            _processBatch = processBatch ?? throw new ArgumentNullException(nameof(processBatch));
            _needAddItemToBatchCondition = needAddItemToBatchCondition ?? throw new ArgumentNullException(nameof(needAddItemToBatchCondition));
            _onBatchProcessingError = onBatchProcessingError;
        }

        public void Refresh()
        {
            _bufferPointer = 0;
        }

        public void Process(T item, bool force)
        {
            // A full array is flushed only when the next item arrives. For example, with length 3,
            // items 1 to 3 fill it, and item 4 first triggers a callback with those 3 and then
            // lands at index 0.
            if (_bufferPointer == _buffer.Length)
                ProcessBatch();

            // A rejected item is not stored, but its force flag can still flush items accepted
            // earlier.
            if (_needAddItemToBatchCondition(item))
                _buffer[_bufferPointer++] = item;

            // With force set and nothing collected, the callback is skipped, so it never sees an
            // empty batch.
            if (force && _bufferPointer > 0)
                ProcessBatch();
        }

        private void ProcessBatch()
        {
            try
            {
                // Take is lazy over the shared array, and the pointer resets once the callback
                // returns. The callback must therefore consume the sequence before returning, or
                // later items may overwrite what it reads.
                _processBatch(_buffer.Take(_bufferPointer), _bufferPointer);
            }
            catch (Exception ex)
            {
                // Failures of the error handler are swallowed, so one failing context cannot end
                // the worker loop for the others.
                try
                {
                    _onBatchProcessingError?.Invoke(ex);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            finally
            {
                // The reset runs even after a failure, so a failed batch is dropped, not retried.
                _bufferPointer = 0;
            }
        }
    }

    /// <summary>
    /// Null marks the processor as disposed; every public method checks it first.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource = new();

    private readonly List<BatchTaskContext> _batches = [];
    private readonly Queue<T> _source = new();

    private Task? _processingTask;
    private bool _batchesChanged;

    public void AddBatchContext(BatchTaskContext ctx)
    {
        ObjectDisposedException.ThrowIf(_cancellationTokenSource is null, nameof(BatchProcessor<T>));

        // Resetting the pointer lets a reused context start empty. Items still pending in a
        // context that was removed are lost.
        ctx.Refresh();

        lock (_batches)
        {
            _batches.Add(ctx);
            _batchesChanged = true;
        }
    }

    public void RemoveBatchContext(BatchTaskContext ctx)
    {
        ObjectDisposedException.ThrowIf(_cancellationTokenSource is null, nameof(BatchProcessor<T>));

        lock (_batches)
        {
            _batches.Remove(ctx);
            _batchesChanged = true;
        }
    }

    public void Dispose()
    {
        var cancellationTokenSource = _cancellationTokenSource;

        ObjectDisposedException.ThrowIf(cancellationTokenSource is null, nameof(BatchProcessor<T>));

        _cancellationTokenSource = null;

        cancellationTokenSource.Cancel();
    }

    public void Enqueue(T item)
    {
        ObjectDisposedException.ThrowIf(_cancellationTokenSource is null, nameof(BatchProcessor<T>));

        // While no context is registered, enqueued items are dropped instead of queued.
        lock (_batches)
        {
            if (_batches.Count is 0)
                return;
        }

        lock (_source)
        {
            _source.Enqueue(item);

            // A new worker starts only if none is running. The enqueue and this check share the
            // _source lock with the worker's exit check, so no item is left in the queue without a
            // worker.
            _processingTask ??= Task.Run(RunProcessing);
        }
    }

    private void RunProcessing()
    {
        var cancellationTokenSource = _cancellationTokenSource;

        if (cancellationTokenSource is null)
            return;

        BatchTaskContext[]? batchesForCheck = null;
        var cancel = cancellationTokenSource.Token;

        while (!cancel.IsCancellationRequested)
        {
            var item = default(T);
            var last = false;

            lock (_source)
            {
                // The queue cannot be empty here: the worker starts only after an enqueue, and it
                // leaves under this lock as soon as the queue empties.
                item = _source.Dequeue();
                // Draining the queue forces every context to flush. For example, 5 items with an
                // array of 10 produce one callback of 5 on the fifth item.
                last = _source.Count is 0;
            }

            lock (_batches)
            {
                if (batchesForCheck is null || _batchesChanged)
                {
                    // A copy is taken so Process runs outside the lock, and a new copy is made
                    // only after an add or remove.
                    batchesForCheck = _batches.ToArray();
                    _batchesChanged = false;
                }
            }

            if (batchesForCheck is not null)
            {
                foreach (var ctx in batchesForCheck)
                {
                    // Cancellation is checked between contexts, so the current item may reach only
                    // some of them.
                    if (cancel.IsCancellationRequested)
                        break;

                    ctx.Process(item, last);
                }
            }

            lock (_source)
            {
                if (_source.Count is 0)
                {
                    _processingTask = null;

                    break;
                }
            }
        }

        // Cleanup runs only when the loop ended through cancellation, not when the queue drained.
        if (cancel.IsCancellationRequested)
        {
            lock (_batches)
            {
                _batches.Clear();
            }

            lock (_source)
            {
                _source.Clear();
            }

            cancellationTokenSource.Dispose();
        }
    }
}
