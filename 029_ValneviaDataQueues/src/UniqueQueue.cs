/*
 * Keeps ids in FIFO order alongside a dictionary from each id to its latest value, so an id is
 * pending at most once. Add enqueues only new ids. For an id already pending, the Replace policy
 * overwrites its value in place, and any other policy keeps the first value. Get removes up to
 * maxCount entries in order. The class has no locking of its own, so callers serialize access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Data.Queues
{
    public class UniqueQueue<Data, Id>
    {
        readonly Func<Data, Id> GetId;
        readonly Queue<Id> _queue;
        readonly Dictionary<Id, Data> _data;
        readonly QueuePushPolicy _pushPolicy;
        /// <summary>
        /// Set when a new id is enqueued; reset when Get leaves no values.
        /// </summary>
        readonly ManualResetEvent _hasData;
        
        public UniqueQueue(Func<Data, Id> getId, QueuePushPolicy pushPolicy = QueuePushPolicy.Onces)
        {
            _queue = new Queue<Id>();
            _data = new Dictionary<Id, Data>();
            GetId = getId;
            _pushPolicy = pushPolicy;
            _hasData = new ManualResetEvent(false);
            
        }

        public bool Add(Data item)
        {
            var id = GetId(item);
            if (_data.ContainsKey(id))
            {
                if(_pushPolicy == QueuePushPolicy.Replace)
                    _data[id] = item;
                // False means no new place in line was added, even when the value was replaced.
                return false;
            }

            _queue.Enqueue(id);
            _data[id] = item;
            _hasData.Set();

            return true;
        }

        public bool Add(IEnumerable<Data> items)
        {
            var isOnePushed = false;
            // Null items are skipped here but not in the single-item Add; the result is true if
            // any item added a new id.
            foreach (var item in items.Where(item => item is not null))
            {
                isOnePushed |= Add(item);    
            }

            return isOnePushed;
        }
        
        public Data[] Get(int maxCount = 60000)
        {
            // Example: 5 pending with maxCount 3 gives a 3-item array and leaves 2 pending; with
            // nothing pending the array is empty.
            var items = new Data[Math.Min(_queue.Count, maxCount)];
            
            for (int i = 0; i < items.Length; i++)
            {
                var id = _queue.Dequeue();
                items[i] = _data[id];
                _data.Remove(id);
            }
            
            if(_data.Count == 0)
                _hasData.Reset();

            return items;
            
        }

        public void Clear()
        {
            _data.Clear();
            _queue.Clear();
        }

        public bool IsEmpty => _queue.Count == 0;

        public WaitHandle HasData => _hasData;
        
        public int Count => _queue.Count;
    }

    public enum QueuePushPolicy
    {
        Onces,
        Replace
    }
}
