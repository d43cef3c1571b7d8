/*
 * Collects items keyed by an id and hands them, in batches of up to BatchSize, to either a
 * synchronous or an asynchronous handler that runs on one background worker. Push adds under
 * _guard through a UniqueQueue with the Replace policy, so a pending id holds only its newest
 * value, and it starts a worker when none is live. The worker takes a batch under the lock, calls
 * the handler outside it, and then drops the batch, re-adds it or retries it according to the
 * returned QueueItemAction. A worker unregisters itself and signals EmptyEvent only while its
 * token still belongs to the current CancellationTokenSource, so a worker stopped earlier never
 * clears a newer one. Stop cancels the current token, clears the pending items and sets
 * EmptyEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Data.Queues;

public class BatchProcessingUniqueQueue<Data, Id>
{
    /// <summary>
    /// tryNumber is 1 on the first call for a batch and grows by one on each Retry of the same
    /// array; Drop and MoveToEnd reset it.
    /// </summary>
    public delegate QueueItemAction QueueItemsHandler(Data[] items, int tryNumber);

    public delegate Task<QueueItemAction> QueueItemsHandlerAsync(Data[] items, int tryNumber,
        CancellationToken cancellation);

    readonly QueueItemsHandler _processItems;
    readonly QueueItemsHandlerAsync _processItemsAsync;
    readonly UniqueQueue<Data, Id> _queue;
    readonly object _guard;
    /// <summary>
    /// Non-null while a worker is registered; it is cleared only under _guard by the worker that
    /// owns the current _cancellation.
    /// </summary>
    volatile Task _processTask;
    volatile CancellationTokenSource _cancellation;
    readonly BatchProcessingOptions _options;

    public BatchProcessingUniqueQueue(QueueItemsHandler handler,Func<Data, Id> getId, int batchSize, TimeSpan? emptyDelay = null,
            ManualResetEventSlim isEmptyEvent = null, bool waitIfNotFullBatch = false):
        this(handler,getId, new BatchProcessingOptions
        {
            BatchSize = batchSize,
            EmptyDelay = emptyDelay,
            EmptyEvent = isEmptyEvent,
            WaitIfNotFullBatch = waitIfNotFullBatch
        })
    {
    }

    public BatchProcessingUniqueQueue(QueueItemsHandler handler,Func<Data, Id> getId, BatchProcessingOptions options = null)
    {
        options ??= new BatchProcessingOptions();
        BatchProcessingQueue<Data>.CheckOptions(options);
        _options = options;
        _processItems = handler ?? throw new ArgumentNullException(nameof(handler));
        _guard = new object();
        // With Replace, pushing an id that is already pending overwrites its value but keeps its
        // original place in line.
        _queue = new UniqueQueue<Data, Id>(getId, QueuePushPolicy.Replace);
    }

    public BatchProcessingUniqueQueue(QueueItemsHandlerAsync handler,Func<Data, Id> getId, int batchSize, TimeSpan? emptyDelay = null,
            ManualResetEventSlim isEmptyEvent = null, bool waitIfNotFullBatch = false):
        this(handler,getId, new BatchProcessingOptions()
        {
            BatchSize = batchSize,
            EmptyDelay = emptyDelay,
            EmptyEvent = isEmptyEvent,
            WaitIfNotFullBatch = waitIfNotFullBatch
        })
    {
    }

    public BatchProcessingUniqueQueue(QueueItemsHandlerAsync handler,Func<Data, Id> getId, BatchProcessingOptions options = null)
    {
        options ??= new BatchProcessingOptions();
        BatchProcessingQueue<Data>.CheckOptions(options);
        _options = options;
        _processItemsAsync = handler ?? throw new ArgumentNullException(nameof(handler));
        _guard = new object();
        _queue = new UniqueQueue<Data, Id>(getId, QueuePushPolicy.Replace);
    }

    public void Push(Data item)
    {
        lock (_guard)
        {
            // Reset before adding, so a thread waiting on EmptyEvent stays blocked until the
            // worker has drained this item.
            _options.EmptyEvent?.Reset();
            _queue.Add(item);
            // At most one live worker runs; it is cleared only under the same lock once the queue is
            // seen empty, so an item added here is always picked up.
            if (_processTask != null && !_cancellation.IsCancellationRequested) return;
            _cancellation = new CancellationTokenSource();
            _processTask = CreateProcessingTask();
        }
    }

    public void Push(IEnumerable<Data> items)
    {
        lock (_guard)
        {
            _options.EmptyEvent?.Reset();
            _queue.Add(items);
            if (_processTask != null && !_cancellation.IsCancellationRequested) return;
            _cancellation = new CancellationTokenSource();
            _processTask = CreateProcessingTask();
        }
    }

    public void Stop()
    {
        // Once cancelled, the next Push sees IsCancellationRequested and starts a fresh worker
        // with a new source, while the old worker exits at its next check.
        _cancellation?.Cancel();
        lock (_guard)
        {
            // A batch the worker has already taken with Get is not touched by Clear and still
            // reaches the handler.
            _queue.Clear();
            _options.EmptyEvent?.Set();
        }
    }

    Task CreateProcessingTask()
    {
        // Captured now so the worker keeps its own token even after a later Push replaces
        // _cancellation.
        var token = _cancellation.Token;
        if (_processItems != null)
        {
            // StartNew with an async lambda returns the outer task, which completes when
            // ProcessQueueAsync first yields; _processTask is only ever tested for null.
            return Task.Factory.StartNew(() => ProcessQueueAsync(token),
                TaskCreationOptions.LongRunning);
        }
        else
        {
            // Task.Run unwraps the async lambda, so this task follows the whole loop.
            return Task.Run(() => ProcessQueueAsync(token));
        }
    }

    async Task ProcessQueueAsync(CancellationToken token)
    {
        try
        {
            var retryAttemp = 0;
            // Null means no batch is in hand; a non-null array is a batch being retried, so
            // fetching is skipped.
            var items = (Data[])null;
            var isDelayed = false;
            while (true)
            {
                if (items == null)
                {
                    // Example: BatchSize 100, WaitIfNotFullBatch set, 30 pending; the first pass
                    // sets isDelayed and loops, this delay runs, and the next pass takes whatever
                    // is pending, up to 100, even if still short. With no EmptyDelay the second
                    // pass takes the 30 at once.
                    if (isDelayed && _options.EmptyDelay.HasValue)
                    {
                        await Task.Delay(_options.EmptyDelay.Value, token)
                            .ConfigureAwait(false);
                    }

                    lock (_guard)
                    {
                        if (_queue.Count == 0 || token.IsCancellationRequested)
                        {
                            // CancellationToken equality compares the source, so only the worker
                            // owning the current source unregisters; an older stopped worker just
                            // returns.
                            if (_cancellation.Token == token)
                            {
                                _processTask = null;
                                _options.EmptyEvent?.Set();
                            }
                            return;
                        }

                        if (_queue.Count < _options.BatchSize && _options.WaitIfNotFullBatch && !isDelayed)
                        {
                            isDelayed = true;
                            continue;
                        }
                        isDelayed = false;

                        items = _queue.Get(_options.BatchSize);
                    }
                }

                retryAttemp++;
                // Drop is the default, so a handler that throws has its exception swallowed and
                // its batch discarded.
                var itemAction = QueueItemAction.Drop;
                try
                {
                    // Each constructor sets exactly one of the two handlers.
                    itemAction = _processItemsAsync != null ?
                        await _processItemsAsync.Invoke(items, retryAttemp, token).ConfigureAwait(false) :
                        _processItems.Invoke(items, retryAttemp);
                }
                catch (Exception)
                {
                }

                switch (itemAction)
                {
                    case QueueItemAction.Drop:
                        retryAttemp = 0;
                        items = null;
                        break;
                    case QueueItemAction.MoveToEnd:
                        retryAttemp = 0;
                        lock (_guard)
                        {
                            // Re-adding goes through the unique queue, so an item whose key was
                            // pushed again meanwhile is replaced by the newer value rather than
                            // duplicated. Items of a stopped worker are not put back.
                            if (!token.IsCancellationRequested)
                                _queue.Add(items);
                        }
                        items = null;
                        break;
                    // items and retryAttemp are kept, so the next pass calls the handler again
                    // with the same array.
                    case QueueItemAction.Retry:
                        if (_options.DelayOnRetry != TimeSpan.Zero)
                        {
                            await Task.Delay(_options.DelayOnRetry, token)
                                .ConfigureAwait(false);
                        }

                        break;
                }


                bool isEmptyQueueWithDelay;
                lock (_guard)
                {
                    // If the queue is empty and EmptyDelay is non-zero, the worker waits before
                    // its next check, and pushes made during that pause go into the next batch.
                    isEmptyQueueWithDelay = _queue.Count == 0 &&
                                            _options.EmptyDelay.HasValue &&
                                            _options.EmptyDelay.Value != TimeSpan.Zero;
                }

                if (isEmptyQueueWithDelay)
                {
                    await Task.Delay(_options.EmptyDelay.Value, token)
                        .ConfigureAwait(false);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Reached when a Task.Delay is cancelled; handler exceptions never get here because
            // they are caught above.
            lock (_guard)
            {
                if (_cancellation.Token == token)
                {
                    _processTask = null;
                    _options.EmptyEvent?.Set();
                }
            }
        }
    }
}
