/*
 * Drives each SpodesDriver job end to end against a meter served in-process. Every test opens its
 * own Link, runs one or more driver calls, and checks both the returned result codes and the
 * meter's own state afterwards. Reads come back as async streams, which ToListAsync drains before
 * anything is asserted. The last test works below the driver: it builds image-transfer requests
 * with SpodesProtocol and sends them through ExchangeAsync, so that it can hand an image writer a
 * reply it did not ask for.
 */
using Valnevia.Data.Measures;
using Valnevia.Hawk;
using Valnevia.Hawk.Drivers.Spodes;
using Valnevia.Hawk.Protocols.Spodes;

namespace Hawk.Tests;

/// <summary>The jobs of SpodesDriver over TcpConnection + SpodesProtocol against the meter stand-in.</summary>
public sealed class SpodesDriverTests
{
    /// <summary>
    /// Attribute 2 of each object is used: the clock's time, the profile's buffer and the data
    /// object's value.
    /// </summary>
    private static readonly ParamId Clock = SpodesClass.Clock.ToParamId("0.0.1.0.0.255", 2);
    private static readonly ParamId Profile = SpodesClass.GenericProfile.ToParamId("1.0.99.1.0.255", 2);
    private static readonly ParamId Period = SpodesClass.Data.ToParamId("1.0.0.8.4.255", 2);

    /// <summary>
    /// Enumerates the whole stream, so every request behind it has run before the test inspects a
    /// single item.
    /// </summary>
    private static async Task<List<T>> ToListAsync<T>(IAsyncEnumerable<T> items)
    {
        var list = new List<T>();
        await foreach (var item in items) list.Add(item);
        return list;
    }

    [Fact]
    public async Task OpensSessionReadsSerialNumberAndCloses()
    {
        await using var link = await Link.OpenAsync(openSession: false);
        // A Link opened with openSession false starts without a session.
        Assert.True(link.Driver.NeedOpenSession);
        Assert.Equal(CommunicationResult.Success, (await link.Driver.OpenSessionAsync(Link.Timeout())).CommResult);
        var serial = await link.Driver.ReadSerialNumberAsync(Link.Timeout());
        Assert.Equal(link.Meter.SerialNumber, serial.SerialNumber);
        Assert.Equal(CommunicationResult.Success, await link.Driver.CloseSessionAsync(Link.Timeout()));
        // Closing sets the flag back to true. The next read then reports SessionRequired in its
        // CommResult instead of throwing.
        Assert.True(link.Driver.NeedOpenSession);
        Assert.Equal(CommunicationResult.SessionRequired, (await link.Driver.ReadSerialNumberAsync(Link.Timeout())).CommResult);
    }

    [Fact]
    public async Task ReportsALostLinkAsAResultNotAnException()
    {
        await using var link = await Link.OpenAsync();
        // Shutting down both directions of the client socket leaves the connection unable to send
        // or receive. The driver must turn that failure into a non-Success CommResult, because any
        // exception would fail the test.
        link.Socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
        var serial = await link.Driver.ReadSerialNumberAsync(Link.Timeout());
        Assert.NotEqual(CommunicationResult.Success, serial.CommResult);
    }

    [Fact]
    public async Task ReadsClockInfoAndTime()
    {
        await using var link = await Link.OpenAsync();
        var info = await link.Driver.ReadClockInfoAsync(DeviceId.Self, Link.Timeout());
        Assert.Equal(CommunicationResult.Success, info.CommResult);
        Assert.Equal(TimeSpan.FromHours(3), info.TimeZone.BaseUtcOffset);
        Assert.Equal(TimeSpan.FromHours(1), info.TimeZone.DaylightOffset);
        // Last Sunday of March at 02:00.
        Assert.Equal(TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1, 2, 0, 0), 3, 5, DayOfWeek.Sunday), info.TimeZone.DaylightDate);

        var time = await link.Driver.ReadTimeAsync(DeviceId.Self, Link.Timeout());
        Assert.Equal(CommunicationResult.Success, time.CommResult);
        Assert.Equal(TimeSpan.FromHours(3), time.Time.Offset);
        // The meter's clock keeps running, so the read time is compared with Meter.Now inside a 5
        // s window that covers the exchange.
        Assert.InRange((time.Time - link.Meter.Now).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task ReadsScaledParamsAndMeasures()
    {
        await using var link = await Link.OpenAsync();
        var ua = SpodesClass.Register.ToParamId("1.0.32.7.0.255", 2);
        var ia = SpodesClass.Register.ToParamId("1.0.31.7.0.255", 2);
        var pars = await ToListAsync(link.Driver.ReadParamsAsync(DeviceId.Self, [ua, ia], null, Link.Timeout()));
        // The sequence comparison also checks order: the results must come back in the order the
        // ids were requested, ua then ia.
        Assert.Equal([230.1, 5.012], pars.Select(p => (double)p.Value!));

        // Idiff still yields an item even though the meter lacks it. The failure is carried in
        // that item's ReadResult, and the other measures are unaffected.
        var measures = await ToListAsync(link.Driver.ReadMeasuresAsync(DeviceId.Self, [MeasureType.PEEnergy, MeasureType.F, MeasureType.Idiff], null, Link.Timeout()));
        Assert.Equal(123456d, measures.Single(m => m.Measure == MeasureType.PEEnergy).Value);
        Assert.Equal(50d, measures.Single(m => m.Measure == MeasureType.F).Value);
        // The meter has no differential current: the device reports the object as undefined.
        Assert.NotEqual(ReadParamResultCode.Success, measures.Single(m => m.Measure == MeasureType.Idiff).ReadResult);
    }

    [Fact]
    public async Task ReadsProfileWholeByRangeAndByRangeAndColumn()
    {
        await using var link = await Link.OpenAsync();
        var all = await ToListAsync(link.Driver.ReadTableAsync(Profile, null, Link.Timeout()));
        // The whole buffer is 6 rows of 3 cells each: a capture time first, then two values.
        // Consecutive rows are 30 minutes apart.
        Assert.Equal(6, all.Count);
        Assert.All(all, r => Assert.Equal(3, r.Cells.Length));
        var times = all.Select(r => ((SpodesTime)r.Cells[0].Value).Time).ToList();
        Assert.Equal(TimeSpan.FromMinutes(30), times[1] - times[0]);
        Assert.Equal([120000d, 229.0], all[0].Cells.Skip(1).Select(c => (double)c.Value));

        // Both range bounds are inclusive, so times[1] to times[3] yields three rows, matching
        // times[1..4] (indices 1, 2 and 3).
        var range = await ToListAsync(link.Driver.ReadTableAsync(Profile, Clock, times[1], times[3], null, Link.Timeout()));
        Assert.Equal(times[1..4], range.Select(r => ((SpodesTime)r.Cells[0].Value).Time));

        // Equality filter on the energy column: 120200 as A-XDR uint32 bytes.
        var energy = SpodesClass.Register.ToParamId("1.0.1.8.0.255", 2);
        // The bytes are big-endian: 0x0001D588 = 65536 + 54664 = 120200. Only one of the six rows
        // holds that energy, so Single both finds it and proves the filter dropped the rest.
        var filtered = await ToListAsync(link.Driver.ReadTableAsync(Profile, Clock, times[0], times[5], energy, new byte[] { 0, 1, 0xD5, 0x88 }, null, Link.Timeout()));
        Assert.Equal(120200d, (double)filtered.Single().Cells[1].Value);
    }

    [Fact]
    public async Task WritesParamsThatReadBack()
    {
        await using var link = await Link.OpenAsync();
        var written = await ToListAsync(link.Driver.WriteParamsAsync(DeviceId.Self, [new WriteParamArg(Period, (ushort)900)], null, Link.Timeout()));
        Assert.Equal(WriteParamResultCode.Success, written.Single().WriteResult);
        var read = await ToListAsync(link.Driver.ReadParamsAsync(DeviceId.Self, [Period], null, Link.Timeout()));
        // Value is compared as an object, so the readback must be a ushort 900, the same type as
        // the value written above.
        Assert.Equal((ushort)900, read.Single().Value);
    }

    [Fact]
    public async Task SetsTime()
    {
        await using var link = await Link.OpenAsync();
        // The target is two hours ahead of now, expressed at +03:00, so the set has to move the
        // clock by a clear margin.
        var target = DateTimeOffset.UtcNow.AddHours(2).ToOffset(TimeSpan.FromHours(3));
        var set = await link.Driver.SetTimeAsync(DeviceId.Self, target, null, Link.Timeout());
        Assert.Equal(SetTimeResultCode.Success, set.ErrorCode);
        Assert.InRange((link.Meter.Now - target).Duration(), TimeSpan.Zero, TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task ShiftsClockWithinLimitsOnly()
    {
        await using var link = await Link.OpenAsync();
        var before = link.Meter.Now;
        var sync = await link.Driver.TimeSyncAsync(DeviceId.Self, TimeSpan.FromSeconds(-40), null, Link.Timeout());
        Assert.Equal(TimeSyncResultCode.Success, sync.ErrorCode);
        // A −40 s shift leaves Meter.Now 40 s behind the reading taken before the call. Time spent
        // in the exchange eats into that, which is why the accepted window is 35 to 41 s.
        Assert.InRange(before - link.Meter.Now, TimeSpan.FromSeconds(35), TimeSpan.FromSeconds(41));

        // The two out-of-range shifts get different codes: 58 s is over the upper limit and 500 ms
        // is under the lower one.
        Assert.Equal(TimeSyncResultCode.ShiftLimitExceeded, (await link.Driver.TimeSyncAsync(DeviceId.Self, TimeSpan.FromSeconds(58), null, Link.Timeout())).ErrorCode);
        Assert.Equal(TimeSyncResultCode.ShiftLowLimitExceeded, (await link.Driver.TimeSyncAsync(DeviceId.Self, TimeSpan.FromMilliseconds(500), null, Link.Timeout())).ErrorCode);
    }

    [Fact]
    public async Task ExecutesActionWithEncodedArguments()
    {
        await using var link = await Link.OpenAsync();
        // image_transfer_initiate(structure { octet-string "ID", uint32 640 }) given as A-XDR bytes.
        byte[] args = [0x02, 0x02, 0x09, 0x02, (byte)'I', (byte)'D', 0x06, 0x00, 0x00, 0x02, 0x80];
        // 0x02 0x02 opens a two-element structure, 0x09 0x02 an octet string of two bytes, and
        // 0x06 a uint32 whose bytes 00 00 02 80 give 0x280 = 640. Index 1 here selects method 1 of
        // the image transfer object.
        var result = await link.Driver.ExecuteActionAsync(SpodesClass.ImageTransfer.ToParamId("0.0.44.0.0.255", 1), args, null, Link.Timeout());
        Assert.Equal(ActionResultCode.Success, result.ExecuteResult);
        // After the initiate the meter reports image status 1.
        Assert.Equal(1, link.Meter.ImageStatus);
    }

    [Fact]
    public async Task TransfersFirmwareImage()
    {
        await using var link = await Link.OpenAsync();
        var image = new MemoryStream(Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
        // The 300 bytes run 0 to 255 and then 0 to 43, because the byte cast wraps. The whole
        // transfer runs under a single 60 s token.
        var result = await link.Driver.TransferImageAsync(image, 7, null, Link.Timeout(60));
        Assert.Equal(ImageTransferResultCode.Accepted, result.TransferResult);
        // An accepted transfer leaves the meter at image status 6.
        Assert.Equal(6, link.Meter.ImageStatus);
    }

    [Fact]
    public async Task ImageTransferStopsWhenTheCombinedAttributeReadFails()
    {
        await using var link = await Link.OpenAsync();
        // One scratch buffer serves every request built in this test.
        var buffer = new byte[1024];
        // A first transfer reads attributes 2, 4, 5 and 7 in one request: transfer is enabled.
        var first = link.Protocol.GetImageWriter(new MemoryStream(new byte[300]), 7);
        // The out value from GetRequest is ignored. NeedGetRequest is the result that lets the
        // transfer go on.
        Assert.Equal(ImageWriteResult.NeedGetRequest, first.ParseReply(await ExchangeAsync(link, first.GetRequest(buffer, out _)!), null));

        // The next one gets an answer in which the meter refuses every attribute.
        var second = link.Protocol.GetImageWriter(new MemoryStream(new byte[300]), 7);
        // The second writer never builds its own request. Instead it is handed the reply to a read
        // of attributes 8 to 11, and it must report Error rather than carry on.
        var refused = link.Protocol.ReadListRequest([.. new byte[] { 8, 9, 10, 11 }.Select(a => new SpodesParamId(SpodesClass.ImageTransfer, "0.0.44.0.0.255", a))], buffer);
        Assert.Equal(ImageWriteResult.Error, second.ParseReply(await ExchangeAsync(link, refused), null));
    }

    private static async Task<SpodesReply> ExchangeAsync(Link link, List<ReadOnlyMemory<byte>> requests)
    {
        var reply = new SpodesReply();
        foreach (var request in requests)
        {
            // Each request gets a fresh 2048-byte receive buffer. IsFullReply tells the connection
            // when an answer is complete.
            var answer = await link.Connection.SendAndReceiveAsync("read", request, new byte[2048], link.Protocol.IsFullReply, Link.Timeout());
            // All answers are folded into one SpodesReply, so reads split over several requests
            // are parsed as a single reply.
            link.Protocol.CollectReply(answer.Reply.Span, reply);
        }
        return reply;
    }
}
