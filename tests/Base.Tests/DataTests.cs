/*
 * xUnit tests fix the expected behaviour of the Valnevia.Data types: eviction, capacity changes
 * and the unique policy of the ring and priority buffers, the text, integer and DataContract forms
 * of TPeriod, SkipPagination paging and its JSON, and the checks and UTC handling of time
 * intervals. Each test builds its own objects, so the tests share no state.
 */
using System.Runtime.Serialization;
using System.Text.Json;
using Valnevia.Data;
using Valnevia.Data.Buffers;
using Valnevia.Data.DateTimes;
using Xunit;

namespace Base.Tests;

public class DataTests
{
    [Fact]
    public void RingBuffer_KeepsTheNewestItemsOldestFirst()
    {
        // Adding four items to a capacity of 3 evicts the oldest, "a". Shrinking Capacity to 2 is
        // expected to keep "b" and "c", dropping the newest "d". The next Add then evicts the
        // oldest, "b".
        var ring = new RingBuffer<string>(3, isUniquePolicy: false);
        foreach (var s in new[] { "a", "b", "c", "d" }) ring.Add(s);
        Assert.Equal(new[] { "b", "c", "d" }, ring);
        ring.Capacity = 2;
        Assert.Equal(new[] { "b", "c" }, ring);
        ring.Add("e");
        Assert.Equal(new[] { "c", "e" }, ring);
        // With two items, index 2 is past Count and throws IndexOutOfRangeException, not
        // ArgumentOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => ring[2]);
    }

    [Fact]
    public void RingBuffer_UniquePolicyReplacesInPlace()
    {
        // Under OrdinalIgnoreCase "A" equals "a", so it takes the slot of "a" at index 0 instead
        // of being appended, and the buffer holds two items.
        var ring = new RingBuffer<string>(3, true, StringComparer.OrdinalIgnoreCase);
        foreach (var s in new[] { "a", "b", "A" }) ring.Add(s);
        Assert.Equal(new[] { "A", "b" }, ring);
        Assert.Throws<ArgumentException>(() => new RingBuffer<int>(0, false));
    }

    [Fact]
    public void PriorityBuffer_OverwritesTheHighestPriorityWhenFull()
    {
        // Priorities are x % 10, so 11, 17 and 13 rank 1, 7 and 3. When the buffer is full, 22
        // (rank 2) overwrites 17, the highest rank, in 17's own slot.
        var buffer = new PriorityBuffer<int>(3, x => x % 10, isUniquePolicy: false);
        foreach (var x in new[] { 11, 17, 13, 22 }) buffer.Add(x);
        Assert.Equal(new[] { 11, 22, 13 }, buffer);
        buffer.Capacity = 2;
        Assert.Equal(new[] { 11, 22 }, buffer);
        Assert.True(buffer.Remove(11));
        Assert.Equal(new[] { 22 }, buffer);
    }

    [Fact]
    public void PriorityBuffer_UniquePolicyUpdatesTheEqualItem()
    {
        // With the unique policy, each repeated 1 updates the existing 1, so only two distinct
        // items are held. ExecInLock hands the inner collection to the callback, which sees Count
        // 2.
        var buffer = new PriorityBuffer<int>(2, EqualityComparer<int>.Default, x => x, isUniquePolicy: true);
        foreach (var x in new[] { 1, 5, 1, 1 }) buffer.Add(x);
        Assert.Equal(new[] { 1, 5 }, buffer);
        var locked = 0;
        buffer.ExecInLock(c => locked = c.Count);
        Assert.Equal(2, locked);
    }

    [Theory]
    [InlineData("90", 90, PeriodUnit.Seconds)]
    [InlineData("2d", 2, PeriodUnit.Days)]
    [InlineData("3m", 3, PeriodUnit.Months)]
    [InlineData("1y", 1, PeriodUnit.Years)]
    public void TPeriod_SerializeAndDeserializeRoundTrip(string text, int duration, PeriodUnit unit)
    {
        // A bare number is read as seconds, and the suffixes d, m and y mean days, months and
        // years. Serialize gives back the same text.
        var period = TPeriod.Deserialize(text);
        Assert.Equal(new TPeriod(duration, unit), period);
        Assert.Equal(text, period.Serialize());
    }

    [Fact]
    public void TPeriod_TotalAndEmptyForms()
    {
        // "total" and "-1" both parse to the total period, which serializes as "total". An empty
        // string gives NoPeriod. Assert.Throws matches the exact type, so an unknown suffix must
        // throw a plain Exception.
        Assert.True(TPeriod.Deserialize("total").IsTotal);
        Assert.Equal("total", TPeriod.Deserialize("-1").Serialize());
        Assert.Equal(TPeriod.NoPeriod, TPeriod.Deserialize(""));
        Assert.Throws<Exception>(() => TPeriod.Deserialize("5w"));
        var ser = new DataContractSerializer(typeof(TPeriod));
        using var ms = new MemoryStream();
        ser.WriteObject(ms, new TPeriod(true));
        ms.Position = 0;
        Assert.True(((TPeriod)ser.ReadObject(ms)!).IsTotal);
    }

    [Fact]
    public void TPeriod_SecondsAndTheOldIntegerForm()
    {
        // Two days are 2 × 86400 = 172800 seconds. A month has no fixed length, so TotalSeconds
        // throws, while the "allow not aligned" form returns -1.
        Assert.Equal(172800, new TPeriod(2, PeriodUnit.Days).TotalSeconds);
        Assert.Throws<Exception>(() => new TPeriod(1, PeriodUnit.Months).TotalSeconds);
        Assert.Equal(-1, new TPeriod(1, PeriodUnit.Months).GetTotalSecondsAllowNotAligned());
        // In the old integer form a negative value counts months (-3 is 3 months) and a positive
        // one counts seconds (1 day is 86400).
        Assert.Equal(new TPeriod(3, PeriodUnit.Months), TPeriod.FromOldMannerPeriod(-3));
        Assert.Equal(-3, TPeriod.FromOldMannerPeriod(-3).ToOldMannerPeriod());
        Assert.Equal(86400, new TPeriod(1, PeriodUnit.Days).ToOldMannerPeriod());
    }

    [Fact]
    public void SkipPagination_PagesAndJson()
    {
        // Page 3 of size 20 skips (3 − 1) × 20 = 40 rows, so pages are counted from 1.
        var page = SkipPagination.FromPage(20, 3);
        Assert.Equal((40, 20), (page.Skip, page.Take));
        Assert.False(page.IsAllRows);
        Assert.True(new SkipPagination(int.MaxValue).IsAllRows);
        // IsAllRows is left out of the JSON, and reading the JSON back gives a value equal to the
        // original.
        var json = JsonSerializer.Serialize(page);
        Assert.DoesNotContain("IsAllRows", json);
        Assert.Equal(page, JsonSerializer.Deserialize<SkipPagination>(json));
    }

    [Fact]
    public void TimeInterval_OpenEndAndUtc()
    {
        var from = new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Unspecified);
        // A null end becomes DateTimeOffset.MaxValue. The Unspecified start is taken as UTC:
        // offset zero and the same clock time.
        var open = new TimeInterval(from, null);
        Assert.Equal(DateTimeOffset.MaxValue, open.To);
        Assert.Equal(TimeSpan.Zero, open.From.Offset);
        Assert.Equal(from, open.From.UtcDateTime);

        var withK = new TimeIntervalWithK(from, null, 2.5);
        // Unlike TimeInterval, ToUtcInterval and ToNullableInterval keep a missing end as null.
        Assert.Equal((from, (DateTime?)null), TimeIntervalWithK.ToUtcInterval(withK));
        Assert.Equal((withK.From, (DateTimeOffset?)null), TimeIntervalWithK.ToNullableInterval(withK));
        var closed = new TimeIntervalWithK(from, from.AddHours(1), 1);
        Assert.Equal(from.AddHours(1), TimeIntervalWithK.ToUtcInterval(closed).Item2);
        Assert.Equal(closed.To, closed.Interval.To);
    }

    [Fact]
    public void TimeInterval_ReversedIntervalIsRefused()
    {
        var t = new DateTimeOffset(2024, 3, 1, 10, 0, 0, TimeSpan.Zero);
        // An end one second before the start throws ArgumentException naming "from".
        var e = Assert.Throws<ArgumentException>(() => new TimeInterval(t, t.AddSeconds(-1)));
        Assert.Equal("from", e.ParamName);
        Assert.Throws<ArgumentException>(() => new TimeIntervalWithK(t, t.AddSeconds(-1), 1));
        // The throw may come from the DateTime constructor or from reading Interval; the test
        // accepts either.
        Assert.Throws<ArgumentException>(() => new TimeIntervalWithK(t.UtcDateTime, t.UtcDateTime.AddDays(-1), 1).Interval);
        // Equal start and end are allowed, giving a zero-length interval.
        Assert.Equal(t, new TimeInterval(t, t).To);
    }
}
