/*
 * Runs a caller-supplied handler over queued items in batches on a background worker, and the
 * handler's returned action decides whether each batch is removed, rotated to the back or retried.
 * Push enqueues under a shared lock and starts a worker only when none is running or the current
 * one was cancelled; each worker gets its own cancellation source. The worker copies up to
 * BatchSize items from the head, calls the handler outside the lock, then removes or rotates that
 * batch, and exits on an empty queue, setting EmptyEvent. Stop cancels the worker, clears the
 * queue and sets EmptyEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Data.Queues
{
    /// <summary>
    /// Очередь, которая выполняет действие с каждым добавленным элементом.
    /// Действия выполняются в фоновой задаче и пакетно.
    /// </summary>
    /// <typeparam name="T">Тип содержимого очереди.</typeparam>
    public class BatchProcessingQueue<T>
    {
        /// <summary>
        /// Обработчик пакета элементов
        /// </summary>
        /// <param name="items">Пакет элементов</param>
        /// <param name="tryNumber">Номер попытки, начиная с 1. Сбрасывается, если возвращено Drop или MoveToEnd</param>
        public delegate QueueItemAction QueueItemsHandler(T[] items, int tryNumber);

        /// <summary>
        /// Асинхронный обработчик пакета элементов
        /// </summary>
        /// <param name="items">Пакет элементов</param>
        /// <param name="tryNumber">Номер попытки, начиная с 1. Сбрасывается, если возвращено Drop или MoveToEnd</param>
        public delegate Task<QueueItemAction> QueueItemsHandlerAsync(T[] items, int tryNumber, CancellationToken cancellation);
        
        /// <summary>
        /// Only one of the two handler fields is set, depending on the constructor used; the worker
        /// checks which one is non-null to decide how to call it.
        /// </summary>
        readonly QueueItemsHandler _processItemsHandler;
        readonly BatchProcessingOptions _options;
        readonly QueueItemsHandlerAsync _processItemsHandlerAsync;
        readonly Queue<T> _queue;
        /// <summary>
        /// Null when no worker is running; a non-null task whose _cancellation is cancelled counts
        /// as stopped, so the next Push replaces both.
        /// </summary>
        volatile Task _processTask;
        volatile CancellationTokenSource _cancellation;
        /// <summary>
        /// Guards _queue and the worker bookkeeping; Monitor locks are re-entrant, so MoveToEnd and
        /// Dequeue can lock again while the worker already holds this lock.
        /// </summary>
        readonly object _guard;

        public BatchProcessingQueue(QueueItemsHandler handler, int batchSize, TimeSpan? emptyDelay = null, ManualResetEventSlim isEmptyEvent = null, bool waitIfNotFullBatch = false)
            : this(handler, new BatchProcessingOptions{ BatchSize = batchSize, EmptyDelay = emptyDelay, EmptyEvent = isEmptyEvent, WaitIfNotFullBatch = waitIfNotFullBatch})
        { }

        public BatchProcessingQueue(QueueItemsHandler handler, BatchProcessingOptions options = null)
        {
            options ??= new BatchProcessingOptions();
            CheckOptions(options);
            _options = options;
            _processItemsHandler = handler ?? throw new ArgumentNullException(nameof(handler));
            _guard = new object();
            _queue = new Queue<T>();
        }

        public BatchProcessingQueue(QueueItemsHandlerAsync handler, int batchSize, TimeSpan? emptyDelay = null, ManualResetEventSlim isEmptyEvent = null, bool waitIfNotFullBatch = false)
            : this(handler, new BatchProcessingOptions{BatchSize = batchSize, EmptyDelay = emptyDelay, EmptyEvent = isEmptyEvent, WaitIfNotFullBatch = waitIfNotFullBatch})
        { }

        public BatchProcessingQueue(QueueItemsHandlerAsync handler, BatchProcessingOptions options = null)
        {
            options ??= new BatchProcessingOptions();
            CheckOptions(options);
            _options = options;
            _processItemsHandlerAsync = handler ?? throw new ArgumentNullException(nameof(handler));
            _guard = new object();
            _queue = new Queue<T>();
        }

        /// <summary>
        /// Returns the queue length including the item just added. A worker task is started only if
        /// none is running or the running one has been stopped.
        /// </summary>
        public int Push(T item)
        {
            lock (_guard)
            {
                // Resetting here makes anyone waiting on EmptyEvent block until the worker drains
                // the queue again or Stop is called.
                _options.EmptyEvent?.Reset();
                _queue.Enqueue(item);
                int answer = _queue.Count;
                // After Stop the old task can still be non-null, but its token is cancelled, so a
                // fresh cancellation source and worker are created here.
                if (_processTask != null && !_cancellation.IsCancellationRequested) return answer;
                _cancellation = new CancellationTokenSource();
                _processTask = CreateProcessingTask();
                return answer;
            }
        }

        /// <summary>
        /// Enqueues every item in one locked step, so the worker never sees a partial set; with an
        /// empty sequence it still resets EmptyEvent and may start a worker, which then finds the
        /// queue empty, sets EmptyEvent and exits.
        /// </summary>
        public void Push(IEnumerable<T> items)
        {
            lock (_guard)
            {
                _options.EmptyEvent?.Reset();
                foreach (T item in items)
                {
                    _queue.Enqueue(item);
                }
                if (_processTask != null && !_cancellation.IsCancellationRequested) return;
                _cancellation = new CancellationTokenSource();
                _processTask = CreateProcessingTask();
            }
        }

        public void Stop()
        {
            // Cancelling before taking the lock lets a worker waiting in a delay or in the async
            // handler see the request; the worker then skips removing its batch, because the queue
            // is cleared here.
            _cancellation?.Cancel();
            lock (_guard)
            {
                _queue.Clear();
                _options.EmptyEvent?.Set();
            }
        }

        public int Count
        {
            get
            {
                lock (_guard)
                    return _queue.Count;
            }
        }

        internal static void CheckOptions(BatchProcessingOptions options)
        {
            if (options.BatchSize <= 0)
                throw new ArgumentException("Размер пакета должен быть положительным числом, а не " + options.BatchSize);
            if (options.WaitIfNotFullBatch && (options.EmptyDelay == null || options.EmptyDelay.Value == TimeSpan.Zero))
                throw new ArgumentException("WaitIfNotFullBatch не может быть True, если не задан таймаут EmptyDelay");
        }

        private Task CreateProcessingTask()
        {
            // The token is captured now, so the worker compares against its own token even after a
            // later Push replaces _cancellation.
            CancellationToken token = _cancellation.Token;
            if (_processItemsHandler != null)
                return Task.Factory.StartNew(() => ProcessQueueAsync(token), TaskCreationOptions.LongRunning);
            else
                return Task.Run(() => ProcessQueueAsync(token));
        }

        private async Task ProcessQueueAsync(CancellationToken token)
        {
            int tryNumber = 0;
            bool waitingForFullBatch = false;
            try
            {
                while (true)
                {
                    if (waitingForFullBatch && _options.EmptyDelay != null)
                    {
                        await Task.Delay(_options.EmptyDelay.Value, token).ConfigureAwait(false);
                    }
                    T[] itemsToProcess;
                    lock (_guard)
                    {
                        // The task reference is cleared only if no newer worker has replaced
                        // _cancellation, so a stopped worker cannot erase its successor's task.
                        if (_queue.Count == 0 || token.IsCancellationRequested)
                        {
                            if (_cancellation.Token == token)
                            {
                                _processTask = null;
                                _options.EmptyEvent?.Set();
                            }
                            break;
                        }
                        // Example with BatchSize 10, three queued items and WaitIfNotFullBatch:
                        // the first pass sets the flag and loops back to wait EmptyDelay, and the
                        // second pass takes whatever is queued, up to 10, even if the batch is
                        // still short.
                        if (_queue.Count < _options.BatchSize && _options.WaitIfNotFullBatch && !waitingForFullBatch)
                        {
                            waitingForFullBatch = true;
                            continue;
                        }
                        waitingForFullBatch = false;
                        // Take copies without removing, so the items stay at the head while the
                        // handler runs and are removed or rotated only afterwards, according to
                        // its result.
                        itemsToProcess = _queue.Take(_options.BatchSize).ToArray();
                    }

                    tryNumber++;
                    // If the handler throws, action stays Drop, so a failing batch is removed and
                    // tryNumber resets instead of the batch being retried.
                    QueueItemAction action = QueueItemAction.Drop;
                    try
                    {
                        if (_processItemsHandlerAsync != null)
                            action = await _processItemsHandlerAsync(itemsToProcess, tryNumber, token).ConfigureAwait(false);
                        else
                            action = _processItemsHandler(itemsToProcess, tryNumber);
                    }
                    catch (Exception)
                    { // Обработчик очереди сам должен ловить свои исключения, а здесь продолжаем обрабатывать очередь.
                    }
                    switch (action)
                    {
                        case QueueItemAction.Drop:
                            tryNumber = 0;
                            // When cancelled, Stop has already cleared the queue, so removing here
                            // could take items pushed after Stop instead of this batch.
                            lock (_guard)
                                if (!token.IsCancellationRequested)
                                    Dequeue(itemsToProcess.Length);
                            break;
                        case QueueItemAction.MoveToEnd:
                            tryNumber = 0;
                            lock (_guard)
                                if (!token.IsCancellationRequested)
                                    MoveToEnd(itemsToProcess.Length);
                            break;
                        // Retry leaves the batch in place and keeps counting tryNumber; the next
                        // pass takes from the head again, so the batch can grow up to BatchSize if
                        // items arrived meanwhile.
                        case QueueItemAction.Retry:
                            if (_options.DelayOnRetry != TimeSpan.Zero)
                                await Task.Delay(_options.DelayOnRetry, token).ConfigureAwait(false);
                            break;
                    }
                    // Если очередь пуста, то делаем паузу согласно параметрам запуска задачи
                    bool shouldDelay;
                    lock (_guard)
                    {
                        // Pausing on an empty queue keeps this worker alive for EmptyDelay, and
                        // Push sees its task as running, so items pushed during the pause are
                        // handled without starting a new worker.
                        shouldDelay = (_queue.Count == 0 && _options.EmptyDelay != null && _options.EmptyDelay != TimeSpan.Zero);
                    }
                    if (shouldDelay)
                    {
                        await Task.Delay(_options.EmptyDelay.Value, token).ConfigureAwait(false);
                    }
                    itemsToProcess = null;

                } // конец бесконечного цикла                
            }
            catch (OperationCanceledException)
            {
                // Unless a newer worker has been started, the task reference is cleared and
                // EmptyEvent is set, so a later Push can start a new worker.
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

        private void MoveToEnd(int count)
        {
            lock (_guard)
            {
                // Rotates count items from head to tail, so [a,b,c,d] with count 2 becomes
                // [c,d,a,b]; a queue with one item is left unchanged.
                if (_queue.Count > 1 && count > 0)
                    while (count-- > 0)
                        _queue.Enqueue(_queue.Dequeue());
            }
        }

        private void Dequeue(int count)
        {
            lock (_guard)
            {
                // Removes up to count items from the head and stops early if the queue empties
                // first.
                if (count > 0)
                    while (count-- > 0 && _queue.Count != 0)
                        _queue.Dequeue();
            }
        }
    }
}
