/*
 * Exercises the queue types. UniqueQueue keeps one entry per key, while ProcessingQueue,
 * BatchProcessingQueue and BatchProcessingUniqueQueue pass items to a handler whose
 * QueueItemAction result decides whether the item is retried, moved to the end or dropped.
 * Processing runs apart from the test thread. Handlers therefore record each call in concurrent
 * collections, and the tests wait on events or SpinWait with a ten-second limit. Two tests push
 * after Stop while a handler is still busy and expect those items to be handled too.
 */
using System.Collections.Concurrent;
using Valnevia.Data.Queues;
using Xunit;

namespace Base.Tests;

public class QueuesTests
{
    /// <summary>
    /// Upper bound for every wait, so a stuck queue fails the test instead of hanging it.
    /// </summary>
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [Fact]
    public void UniqueQueue_KeepsOneEntryPerKeyInArrivalOrder()
    {
        var once = new UniqueQueue<(int Key, string Value), int>(x => x.Key);
        Assert.True(once.Add((1, "a")));
        // With the default policy, a second item with a key already present is refused and the
        // first value stays.
        Assert.False(once.Add((1, "b")));
        once.Add(new[] { (2, "c"), (3, "d") });
        // HasData stays signalled while anything is queued; it is probed with a zero wait so the
        // test never blocks.
        Assert.True(once.HasData.WaitOne(0));
        // Get(2) takes the two oldest entries, leaving key 3 as the only one remaining.
        Assert.Equal(new[] { (1, "a"), (2, "c") }, once.Get(2));
        Assert.Equal(1, once.Count);
        Assert.True(once.HasData.WaitOne(0));
        once.Get();
        Assert.True(once.IsEmpty);
        Assert.False(once.HasData.WaitOne(0));

        // With Replace, (1, "c") overwrites (1, "a") but keeps key 1's place ahead of key 2.
        var replace = new UniqueQueue<(int Key, string Value), int>(x => x.Key, QueuePushPolicy.Replace);
        replace.Add((1, "a"));
        replace.Add((2, "b"));
        replace.Add((1, "c"));
        Assert.Equal(new[] { (1, "c"), (2, "b") }, replace.Get());
    }

    [Fact]
    public void ProcessingQueue_RetriesMovesAndDropsItems()
    {
        var seen = new ConcurrentQueue<(string, int)>();
        var done = new ManualResetEventSlim();
        var gate = new ManualResetEventSlim();
        var queue = new ProcessingQueue<string>((item, tryNumber) =>
        {
            // The gate holds the first call until all three items are pushed, so the order seen
            // does not depend on thread timing.
            gate.Wait(Timeout);
            seen.Enqueue((item, tryNumber));
            if (item == "a" && tryNumber < 2) return QueueItemAction.Retry;
            // The count includes the entry just added, so it is 1 only on b's first call.
            if (item == "b" && seen.Count(s => s.Item1 == "b") == 1) return QueueItemAction.MoveToEnd;
            if (item == "c") done.Set();
            return QueueItemAction.Drop;
        });
        queue.Push("a");
        queue.Push("b");
        queue.Push("c");
        gate.Set();
        Assert.True(done.Wait(Timeout));
        // done fires on c, before b's second call, so the test spins until all five calls are
        // recorded.
        SpinWait.SpinUntil(() => seen.Count == 5, Timeout);
        // Retry hands the same item back straight away with the try number raised (a1, then a2).
        // MoveToEnd sends b behind c, and it comes back with try number 1 again.
        Assert.Equal(new[] { ("a", 1), ("a", 2), ("b", 1), ("c", 1), ("b", 1) }, seen);
    }

    [Fact]
    public void ProcessingQueue_HandlesAnItemPushedAfterStopWhileTheHandlerRuns()
    {
        var seen = new ConcurrentQueue<string>();
        var entered = new ManualResetEventSlim();
        var release = new ManualResetEventSlim();
        var queue = new ProcessingQueue<string>((item, _) =>
        {
            entered.Set();
            release.Wait(Timeout);
            seen.Enqueue(item);
            return QueueItemAction.Drop;
        });
        queue.Push("old");
        // Stop is called only once the handler is inside "old", so "new" arrives while a call is
        // running.
        Assert.True(entered.Wait(Timeout));
        queue.Stop();
        queue.Push("new");
        release.Set();
        Assert.True(SpinWait.SpinUntil(() => seen.Count == 2, Timeout));
        Assert.Equal(new[] { "old", "new" }, seen);
    }

    [Fact]
    public void BatchProcessingQueue_HandlesItemsPushedAfterStopWhileTheHandlerRuns()
    {
        var batches = new ConcurrentQueue<string>();
        var entered = new ManualResetEventSlim();
        var release = new ManualResetEventSlim();
        var queue = new BatchProcessingQueue<int>((items, _) =>
        {
            entered.Set();
            // Only the first batch blocks; later batches go straight through.
            if (items[0] == 1) release.Wait(Timeout);
            batches.Enqueue(string.Join(",", items));
            return QueueItemAction.Drop;
        }, 10);
        queue.Push(1);
        Assert.True(entered.Wait(Timeout));
        queue.Stop();
        queue.Push(new[] { 2, 3 });
        release.Set();
        Assert.True(SpinWait.SpinUntil(() => batches.Count == 2 && queue.Count == 0, Timeout));
        // The batches are sorted before comparing, so the test does not depend on the order they
        // were handled in.
        Assert.Equal(new[] { "1", "2,3" }, batches.OrderBy(b => b));
    }

    [Fact]
    public void BatchProcessingQueue_HandsOverBatchesAndRetries()
    {
        var batches = new ConcurrentQueue<(int[], int)>();
        var empty = new ManualResetEventSlim(true);
        var queue = new BatchProcessingQueue<int>((items, tryNumber) =>
        {
            batches.Enqueue((items, tryNumber));
            return items[0] == 3 && tryNumber == 1 ? QueueItemAction.Retry : QueueItemAction.Drop;
        }, new BatchProcessingOptions { BatchSize = 2, EmptyEvent = empty, DelayOnRetry = TimeSpan.Zero });
        queue.Push(new[] { 1, 2, 3, 4, 5 });
        Assert.True(SpinWait.SpinUntil(() => batches.Count == 4 && empty.IsSet, Timeout));
        // Five items in batches of two give [1,2], [3,4] and [5]. [3,4] is refused once, so it
        // comes again whole as try 2 before [5].
        Assert.Equal(new[] { "1,2/1", "3,4/1", "3,4/2", "5/1" }, batches.Select(b => string.Join(",", b.Item1) + "/" + b.Item2));
        Assert.Equal(0, queue.Count);
    }

    [Fact]
    public void BatchProcessingQueue_RefusesBadOptionsAndSurvivesAFailingHandler()
    {
        Assert.Throws<ArgumentException>(() => new BatchProcessingQueue<int>((_, _) => QueueItemAction.Drop, 0));
        // Batch size 0 is refused, and so is waitIfNotFullBatch with these otherwise default
        // arguments.
        Assert.Throws<ArgumentException>(() => new BatchProcessingQueue<int>((_, _) => QueueItemAction.Drop, 5, waitIfNotFullBatch: true));
        var calls = 0;
        var empty = new ManualResetEventSlim(true);
        var queue = new BatchProcessingQueue<int>((_, _) => { Interlocked.Increment(ref calls); throw new InvalidOperationException(); }, 1, isEmptyEvent: empty);
        queue.Push(1);
        queue.Push(2);
        // A handler that throws does not stop the queue: both items still reach it, and the queue
        // empties and signals that it is empty.
        Assert.True(SpinWait.SpinUntil(() => calls == 2 && empty.IsSet && queue.Count == 0, Timeout));
    }

    [Fact]
    public void BatchProcessingUniqueQueue_SendsTheLatestValuePerKey()
    {
        var release = new SemaphoreSlim(0);
        var batches = new ConcurrentQueue<string>();
        var empty = new ManualResetEventSlim(true);
        var queue = new BatchProcessingUniqueQueue<(int Key, string Value), int>(async (items, tryNumber, token) =>
        {
            batches.Enqueue(string.Join(",", items.Select(i => i.Value)) + "/" + tryNumber);
            // The first batch waits here until the test has pushed the next items, so those all
            // collect in the queue.
            if (batches.Count == 1) await release.WaitAsync(Timeout, token);
            // The second call asks for MoveToEnd, so its batch comes back once more with try
            // number 1; the third call drops it.
            return batches.Count == 2 ? QueueItemAction.MoveToEnd : QueueItemAction.Drop;
        }, x => x.Key, new BatchProcessingOptions { BatchSize = 10, EmptyEvent = empty });
        queue.Push((1, "a"));
        Assert.True(SpinWait.SpinUntil(() => batches.Count == 1, Timeout));
        queue.Push(new[] { (2, "x"), (3, "z"), (2, "y") });
        release.Release();
        Assert.True(SpinWait.SpinUntil(() => batches.Count == 3 && empty.IsSet, Timeout));
        // Key 2 keeps its first place but ends with "y", the last value pushed for it, so the
        // batch is "y,z".
        Assert.Equal(new[] { "a/1", "y,z/1", "y,z/1" }, batches);
    }
}
