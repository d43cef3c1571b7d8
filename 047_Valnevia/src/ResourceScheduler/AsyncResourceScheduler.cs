/*
 * Grants each resource id to one caller at a time and queues the rest by priority. For each id, a
 * linked list holds the current holder as its last node, with the next caller in line just before
 * it. The caller's node is the handle it receives and must pass back on release. FailResourceQueue
 * drops a whole queue and wakes every entry with the given exception.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.ResourceScheduler;

public class AsyncResourceScheduler<TResourceId, TPriority>
{
    private readonly Dictionary<TResourceId, LinkedList<ResourceContext>> _buffer = new();
    private readonly Func<TPriority, TPriority, int> _priorityComparer;
    
    public AsyncResourceScheduler(Func<TPriority, TPriority, int> priorityComparer)
    {
        _priorityComparer = priorityComparer ?? throw new ArgumentNullException(nameof(priorityComparer));
    }

    public Awaitable<object?> Take(TResourceId id, TPriority priority, CancellationToken cancellation)
    {
        var awaitable = new Awaitable<object?>(cancellation);
        object? handle = null;
        bool hasBuffer;
        lock (_buffer)
        {
            // A missing list means nobody holds this id, so the caller becomes the holder and is
            // completed at once below.
            if (!(hasBuffer = _buffer.TryGetValue(id, out var buffer)))
            {
                buffer = new LinkedList<ResourceContext>();
                _buffer.Add(id, buffer);
            }

            var ctx = new ResourceContext(awaitable, priority);
            handle = Insert(buffer, in ctx);
        }
        
        // The node becomes the result, so the caller gets the handle it later passes to
        // ReturnToPool.
        awaitable.Result = handle;
        if (!hasBuffer)
        {
            awaitable.Complete();
        }
        return awaitable;
    }
    
    public void ReturnToPool(TResourceId id, object? workerHandle)
    {
        if (workerHandle is not LinkedListNode<ResourceContext> handle)
        {
            return;
        }
        
        lock (_buffer)
        {
            if (_buffer.TryGetValue(id, out var buffer))
            {
                // Only releasing the holder wakes the next node; any other handle just leaves the
                // queue.
                if (handle == buffer.Last)
                {
                    var prev = buffer.Last.Previous;
                    if (prev != null)
                    {
                        prev.Value.ResourceLocker.Complete();
                    }
                    else
                    {
                        // An emptied queue is removed, so the next Take for this id completes
                        // immediately.
                        _buffer.Remove(id);
                    }
                }

                buffer.Remove(handle);
            }
        }
    }
    
    public void FailResourceQueue(TResourceId id, Exception exception)
    {
        LinkedList<ResourceContext>? buffer = null;
        lock (_buffer)
        {
            if (_buffer.TryGetValue(id, out buffer))
            {
                _buffer.Remove(id);
            }
        }

        if (buffer != null)
        {
            foreach (var bufferItem in buffer)
            {
                bufferItem.ResourceLocker.Exception = exception;
                bufferItem.ResourceLocker.Complete();
            }
        }
    }

    private LinkedListNode<ResourceContext>? Insert(LinkedList<ResourceContext> buffer, in ResourceContext ctx)
    {
        if (buffer.Count == 0)
        {
            return buffer.AddFirst(ctx);
        }
        
        var node = buffer.First;
        while (node != null)
        {
            // Example with integer priorities and holder 5: adding 3 gives [3,5]. Adding 7 then
            // gives [3,7,5], because no node compares greater, so it goes just before the holder.
            // Adding 4 then gives [3,4,7,5], and releasing 5 wakes 7.
            if (_priorityComparer(node.Value.Priority, ctx.Priority) > 0)
                return buffer.AddBefore(node, ctx);
            
            node = node.Next;
        }

        if (node == null)
        {
            return buffer.AddBefore(buffer.Last, ctx);
        }

        return null;
    }

    private class ResourceContext
    {
        public ResourceContext(Awaitable<object?> resourceLocker, TPriority priority)
        {
            ResourceLocker = resourceLocker;
            Priority = priority;
        }

        public Awaitable<object?> ResourceLocker { get; }
        public TPriority Priority { get; }
    }
}
