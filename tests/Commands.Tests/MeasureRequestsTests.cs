/*
 * Checks the measure request types. It covers the factory methods of the version 4 request
 * arguments, their interval checks and their equality. It also covers conversions between version
 * 3 and version 4 requests, stored meterings and measures, which depend on dictionaries that map
 * integer object ids to Guids and back. Two shared channel descriptions are used across the tests.
 * Quality aggregation over a set of readings is checked against a list of requested object ids.
 */
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Valnevia.Measures;
using Xunit;
using Validity = Valnevia.Data.Measures.Validity;

namespace Commands.Tests;

#pragma warning disable CS0618 // the v3 request types are obsolete, still converted
public class MeasureRequestsTests
{
    /// <summary>
    /// A daily energy channel and a voltage channel with the Current interval type. Both are static
    /// so that every conversion below compares against the same values.
    /// </summary>
    static readonly MeasureChannelDescription Energy = new(MeasureType.PEEnergy, IntervalType.Day, ValueInterpretation.ConsumptionWithK);
    static readonly MeasureChannelDescription Voltage = new(MeasureType.Ua, IntervalType.Current, ValueInterpretation.RMS);

    [Fact]
    public void Request_factories_set_interval_and_processing_and_refuse_a_reversed_interval()
    {
        var t = new DateTimeOffset(2024, 5, 1, 0, 0, 0, TimeSpan.Zero);
        var channels = new[] { new MeasureChannelIdentity(Guid.NewGuid(), Energy) };
        // The last-measures factories take everything up to the given time: Begin becomes
        // DateTimeOffset.MinValue, End is t and processing is Last. The first-measures factory
        // mirrors this, running from t to MaxValue with First.
        var last = GetMeasuresSimpleArgs.LastMeasuresOnTime(channels, t);
        Assert.Equal((DateTimeOffset.MinValue, t, ProcessingType.Last), (last.Begin, last.End, last.Processing));
        var first = GetMeasuresSimpleArgs.FirstMeasuresFromTime(channels, t);
        Assert.Equal((t, DateTimeOffset.MaxValue, ProcessingType.First), (first.Begin, first.End, first.Processing));
        // An interval of zero length, with begin equal to end, is accepted, and the plain interval
        // factory asks for no processing.
        Assert.Equal(ProcessingType.None, GetMeasuresSimpleArgs.MeasuresOnInterval(channels, t, t).Processing);
        // An end only one tick before begin already counts as reversed and throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => GetMeasuresSimpleArgs.LastMeasuresOnInterval(channels, t, t.AddTicks(-1)));
        Assert.Throws<ArgumentNullException>(() => GetMeasuresSimpleArgs.LastMeasures(null));

        // The lo-limited creator is expected to give an unbounded interval and to reuse the shared
        // NoneProcessing instance, which Assert.Same checks by reference.
        var all = GetMeasuresArgs.CreateWithLoLimitedInterval(new[] { new TargetPoint(Guid.NewGuid(), PointAggregation.None) }, new[] { Energy });
        Assert.True(all.IsNotLimitedInterval());
        Assert.Same(PeriodProcessing.NoneProcessing, all.PeriodProcessing);
        // The public constructor applies the same order check as the factories.
        Assert.Throws<ArgumentException>(() => new GetMeasuresArgs(all.Points, all.Channels, t, t.AddDays(-1)));

        var ids = new[] { Guid.NewGuid(), Guid.NewGuid() };
        // Each side builds its own channel array, yet the two compare equal, so GetHolesArgs
        // equality goes by the channels' contents. The next line swaps Energy and Voltage and gets
        // inequality, so order counts too.
        Assert.Equal(new GetHolesArgs(t, t.AddDays(1), ids, new[] { Energy, Voltage }), new GetHolesArgs(t, t.AddDays(1), ids, new[] { Energy, Voltage }));
        Assert.NotEqual(new GetHolesArgs(t, t.AddDays(1), ids, new[] { Energy, Voltage }), new GetHolesArgs(t, t.AddDays(1), ids, new[] { Voltage, Energy }));
    }

    [Fact]
    public void Requests_convert_between_versions_3_and_4_by_the_object_id_maps()
    {
        Guid a = Guid.NewGuid(), b = Guid.NewGuid(), unknown = Guid.NewGuid();
        var begin = new DateTimeOffset(2024, 5, 1, 3, 0, 0, TimeSpan.FromHours(3));
        var v4 = new GetMeasuresArgs(
            new[] { new TargetPoint(a, PointAggregation.Sum), new TargetPoint(unknown, PointAggregation.Sum), new TargetPoint(b, PointAggregation.Sum) },
            new[] { Energy, Voltage }, begin, begin.AddDays(1));

        // Points whose Guid is missing from the map are dropped: a, unknown, b comes out as 10,
        // 20, in the original order.
        var v3 = v4.ToVersion3(new Dictionary<Guid, int> { [a] = 10, [b] = 20 });
        Assert.Equal(new[] { 10, 20 }, v3.RequestPoints.Select(p => p.ObjectId));
        // Version 3 holds plain UTC times: 03:00 at +03:00 is 00:00 UTC, hence midnight here.
        Assert.Equal(new DateTime(2024, 5, 1, 0, 0, 0), v3.Begin);
        Assert.Equal(new[] { new ChannelDescription(MeasureType.PEEnergy, IntervalType.Day, ValueInterpretation.ConsumptionWithK), Voltage.ToVersion3() }, v3.Channels);

        // The reverse map restores only the known points. Begin is compared in UTC because only
        // the instant is expected to survive the round trip.
        var back = v3.ToVersion4(new Dictionary<int, Guid> { [10] = a, [20] = b });
        Assert.Equal(new[] { new TargetPoint(a, PointAggregation.Sum), new TargetPoint(b, PointAggregation.Sum) }, back.Points);
        Assert.Equal(v4.Channels, back.Channels);
        Assert.Equal(begin.ToUniversalTime(), back.Begin.ToUniversalTime());

        var old = new MeteringRequestParams(new[] { 1, 2 }, new[] { Energy.ToVersion3(), Voltage.ToVersion3() })
        {
            AggregationByChannels = Aggregation.SumAll, Period = 1800, TimeBegin = new DateTime(2024, 1, 1), TimeEnd = new DateTime(2024, 1, 2)
        };
        // A version 3 parameter set with two channels splits into one request per channel. Each
        // request carries all object ids, and SumAll becomes Sum processing.
        var requests = old.ToRequest3().ToArray();
        Assert.Equal(2, requests.Length);
        Assert.All(requests, r => Assert.Equal(new[] { 1, 2 }, r.RequestPoints.Select(p => p.ObjectId)));
        Assert.All(requests, r => Assert.Equal(ProcessingType.Sum, r.PeriodProcessing.Type));
        Assert.Equal(Energy.ToVersion3(), Assert.Single(requests[0].Channels));
        old.AggregationByChannels = Aggregation.SumAny;
        // With SumAny the conversion is expected to fail. ToArray forces the whole sequence, so
        // the failure happens inside the lambda.
        Assert.ThrowsAny<Exception>(() => old.ToRequest3().ToArray());
    }

    [Fact]
    public void A_stored_metering_converts_to_a_v4_measure_only_with_a_known_object()
    {
        var m = new Metering2(7, Energy.ToVersion3(), new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc), DateTime.UtcNow, Validity.NotAllData, 42.5);
        var id = Guid.NewGuid();
        // The integer id 7 is looked up in the map. Value, type and status carry over, and the
        // source is expected to be FromBalanceOf.
        var measure = m.ToVersion4(new Dictionary<int, Guid> { [7] = id });
        Assert.Equal((id, MeasureType.PEEnergy, 42.5, Source.FromBalanceOf), (measure.ObjectId, measure.Type, measure.Value, measure.Source));
        Assert.Equal(Validity.NotAllData, measure.Quality.ToStatus());
        // Without a mapping for 7 the conversion throws, and the message names the id.
        var ex = Assert.Throws<InvalidOperationException>(() => m.ToVersion4(new Dictionary<int, Guid>()));
        Assert.Contains("7", ex.Message);
    }

    [Fact]
    public void Setting_the_validity_of_a_copied_metering_leaves_the_original_unchanged()
    {
        var t = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var m = new Metering2(7, Energy.ToVersion3(), t, t.AddDays(1), t, Validity.Ok, 42.5);
        var old = new Metering(7, Energy.ToVersion3(), t, t.AddDays(1), new Quality(), Source.Operator, 1.0);
        // Each copy constructor (same channel; another id and channel; from an old Metering) must
        // give an independent object whose Validity can change on its own.
        foreach (var copy in new[] { new Metering2(m), new Metering2(8, Voltage.ToVersion3(), m), new Metering2(old) })
            copy.Validity = Validity.NoData;
        Assert.Equal(Validity.Ok, m.Validity);
        // A default Quality reads as Ok through Status.
        Assert.Equal(Validity.Ok, old.Status);
    }

    [Fact]
    public void Quality_of_requested_objects_stays_ok_when_an_object_has_readings_on_several_channels()
    {
        var t = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // The readings differ only in object id and channel, and all have a default, Ok quality.
        Metering Reading(int id, MeasureChannelDescription channel) => new(id, channel.ToVersion3(), t, t.AddDays(1), new Quality(), Source.Operator, 1.0);
        var readings = new[] { Reading(1, Energy), Reading(1, Voltage), Reading(2, Energy) };

        // Object 1 appears twice, on two channels, and the aggregate is still Ok because every
        // requested id has a reading. Asking also for 3, which has none, makes it not Ok.
        Assert.True(readings.AggregateQuality(new[] { 1, 2 }).Ok);
        Assert.False(readings.AggregateQuality(new[] { 1, 2, 3 }).Ok);
    }
}
