/*
 * Tests for DispatcherHelper over DispatcherHelperMock, which runs work on a thread named "UI
 * thread mock". DispatcherHelper is initialised once per process, so the first TryInitialize may
 * already have happened elsewhere and its result is ignored. Every await is bounded by WaitAsync
 * so that a stuck loop fails the test instead of hanging it.
 */
using Valnevia;
using Xunit;

namespace Base.Tests;

public class DispatcherTests
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task DispatcherHelper_RunsWorkOnTheMockLoopThread()
    {
        DispatcherHelper.TryInitialize(DispatcherHelperMock.Instance);
        Assert.False(DispatcherHelper.TryInitialize(DispatcherHelperMock.Instance));
        var helper = DispatcherHelper.Instance!;
        Assert.True(helper.IsInitialized);

        string thread = null;
        await helper.RunAsync(() => thread = Thread.CurrentThread.Name).WaitAsync(Timeout);
        Assert.Equal("UI thread mock", thread);

        var order = new List<int>();
        helper.Invoke(() => order.Add(1));
        // This Wait runs on the loop thread. It can only finish if RunAsyncIfNeed runs the action
        // at once there, since queued work would wait on the blocked thread.
        await helper.RunAsync(() => helper.RunAsyncIfNeed(() => order.Add(2)).Wait()).WaitAsync(Timeout);
        // The async overload completes only after the inner task, so 3 is added before the order
        // check.
        await helper.RunAsyncIfNeed(async () => { await Task.Delay(50); order.Add(3); }).WaitAsync(Timeout);
        Assert.Equal(new[] { 1, 2, 3 }, order);
    }

    [Fact]
    public async Task DispatcherHelperMock_FaultsTheTaskAndKeepsRunning()
    {
        var mock = DispatcherHelperMock.Instance;
        // An exception in the work faults the returned task, and the next call shows the loop
        // still runs.
        await Assert.ThrowsAsync<InvalidOperationException>(() => mock.RunAsync(() => throw new InvalidOperationException()).WaitAsync(Timeout));
        await Assert.ThrowsAsync<InvalidOperationException>(() => mock.RunAsyncIfNeed(() => Task.FromException(new InvalidOperationException())).WaitAsync(Timeout));
        var ran = false;
        await mock.RunAsyncIfNeed(() => ran = true).WaitAsync(Timeout);
        Assert.True(ran);
    }
}
