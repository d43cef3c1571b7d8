/*
 * Runs the shared space scenario over the in-memory address-space storage. It also checks that
 * DalInMemory replaces a stored metering row when a row for the same hour arrives, and that it
 * returns the last row on request.
 */
using Valnevia.Space.Storage;
using Valnevia.Space.Storage.DAL;
using Xunit;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Space.Tests;

public class InMemoryStorageTests
{
    [Fact]
    public void Jobs2_3_5_SpaceOverTheInMemoryStorage()
    {
        var storage = new AddressSpaceStorageStub();
        SpaceScenario.BuildChangeAndReopen(() => storage, storesValues: false);
    }

    [Fact]
    public void MeteringRowsInMemory()
    {
        var t0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The rows differ only in hour and value, and all belong to the channel built below.
        TblMeterings Row(int hour, double value) => new(7, 1, t0.AddHours(hour), t0.AddHours(hour + 1), 0, 1, 0xC0, 0, 0, value, t0);
        IDalMeterings dal = new DalInMemory(new DalContext());

        dal.AddOrUpdateMeterings(new[] { Row(0, 1), Row(1, 2) });
        // Hour 1 is written twice, so 20 replaces 2 and three rows remain.
        dal.AddOrUpdateMeterings(new[] { Row(1, 20), Row(2, 3) });

        var channel = new ChannelInfo(7, 1, 1, 0);
        Assert.Equal(new[] { 1d, 20d, 3d }, dal.GetMeterings(new DalMeteringsFilters { Channels = new[] { channel } }).Select(m => m.ValueMetering));
        // With true, the call yields the last row, the one for hour 2.
        Assert.Equal(3d, dal.GetLastOrFirstMeterings(new DalMeteringsFilters { Channels = new[] { channel } }, true).Single().ValueMetering);
    }
}
