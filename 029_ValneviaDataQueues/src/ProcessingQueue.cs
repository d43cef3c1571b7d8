/*
 * Runs the items one at a time in FIFO order on a long-running worker thread, passing the head
 * item and its attempt number to the handler. Push enqueues under _guard and starts a worker when
 * none is registered. The worker peeks at the head and calls the handler outside the lock, and it
 * removes the item only after Drop, so the item stays at the head while it is being handled. Retry
 * calls again with the same head, and MoveToEnd moves the head to the back. Stop cancels and
 * clears, and a worker that finds the queue empty or cancelled unregisters itself, starting a
 * replacement when items are still pending.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Data.Queues
{
    public class ProcessingQueue<T>
    {
        public delegate QueueItemAction QueueItemHandler(T item, int tryNumber);

        readonly QueueItemHandler ProcessItem;
        readonly Queue<T> _queue;
        volatile Task _processTask;
        volatile CancellationTokenSource _cancellation;
        readonly object _guard;

        public ProcessingQueue(QueueItemHandler handler)
        {
            ProcessItem = handler ?? throw new ArgumentNullException(nameof(handler));
            _queue = new Queue<T>();
            _guard = new object();
        }

        public void Push(T item)
        {
            lock (_guard)
            {
                _queue.Enqueue(item);
                // A registered worker still picks up this item: when it exits it restarts a worker
                // if the queue is not empty.
                if (_processTask != null) return;
                _cancellation = new CancellationTokenSource();

                _processTask = Task.Factory.StartNew(() => { ProcessQueue(_cancellation.Token); }, TaskCreationOptions.LongRunning);
            }
        }

        public void Stop()
        {
            _cancellation?.Cancel();
            lock (_guard)
            {
                _queue.Clear();
            }
        }

        void ProcessQueue(CancellationToken token)
        {
            var retryAttemp = 0;
            
            while (true)
            {
                var item = default(T);

                lock (_guard)
                {
                    if (_queue.Count == 0 || token.IsCancellationRequested)
                    {
                        _processTask = null;
                        if (_queue.Count != 0)
                        {
                            // Items pushed after Stop while this worker was still registered.
                            _cancellation = new CancellationTokenSource();
                            _processTask = Task.Factory.StartNew(() => { ProcessQueue(_cancellation.Token); }, TaskCreationOptions.LongRunning);
                        }
                        break;
                    }

                    // Peek, not Dequeue: the item stays at the head until the handler returns
                    // Drop.
                    item = _queue.Peek();

                }
                
                retryAttemp++;
                QueueItemAction action;
                try
                {
                    // If the handler throws, the worker unregisters and the exception ends its
                    // task. The item stays at the head, and the next Push starts a worker that
                    // handles it again with tryNumber 1.
                    action = ProcessItem.Invoke(item, retryAttemp);
                }
                catch
                {
                    lock (_guard)
                    {
                        _processTask = null;
                    }
                    throw;
                }
                switch (action)
                {
                    case QueueItemAction.Drop: break;
                    // Retry loops straight back with no delay, and retryAttemp keeps growing.
                    // Values not listed here are treated the same way.
                    case QueueItemAction.Retry: continue;
                    // With a single item MoveToEnd leaves it at the head, so it is handled again
                    // with tryNumber 1.
                    case QueueItemAction.MoveToEnd: MoveToEnd(); retryAttemp = 0; continue;
                    default: continue;
                }
                retryAttemp = 0;
                
                lock (_guard)
                {
                    // Skipped after Stop, because the queue was cleared and its head may now be an
                    // item pushed after the stop.
                    if (!token.IsCancellationRequested) Dequeue();
                }
            }
        }
        
        void MoveToEnd()
        {
            lock (_guard)
            {
                if (_queue.Count > 1)
                {
                    _queue.Enqueue(_queue.Dequeue());
                }
            }
        }

        void Dequeue()
        {
            lock (_guard)
            {
                if (_queue.Count != 0)
                {
                    _queue.Dequeue();
                }
            }
        }
    }
}
