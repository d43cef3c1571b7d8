/*
 * Checks how a meter's or communicator's raw read values turn into its typed views. Each test
 * builds a space with a TCP channel and devices, then stores data the way a read leaves it: a
 * selective-get table or a serialized value. The test then asks the model for decoded records,
 * exports or statistics. Tables are built with class 7 attribute 2, the DLMS profile buffer, and
 * one column per value. Two tests store the serialized blob of another type and expect the table
 * decoder to refuse it before building the object.
 */
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Objects.Devices.Uspd;
using VELRENIA.Model.DLMS;
using Xunit;

namespace Swift.Tests;

public class DeviceDataTests
{
    [Fact]
    public async Task Mk01WithMeters_NetTreeExportedToCsv()
    {
        var space = SwiftSpace.Create(out var storage);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        var core = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>());
        // `AddDevice` with a serial and an address returns a typed device; the asserts fix which
        // type each serial yields.
        Assert.IsType<ValneviaC05>(core.AddDevice(channel, "43864723010002", 22));
        Assert.IsType<ValneviaC07>(core.AddDevice(channel, "42635223010003", 23));
        var mk01 = Assert.IsType<ValneviaMk01>(core.AddDevice(channel, space.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A),
            new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") }));

        // The PLC net map as a selective read leaves it: a table of id, parent, address, serial, quality.
        var columns = Enumerable.Range(0, 5).Select(_ => new ValueDefinition());
        // Five untyped columns carry id, parent, address, serial and quality, in that order, for
        // the one node row below.
        var table = new Table(new ValueDefinition(7, "0.0.128.0.2.255", 2), columns);
        var row = table.AddRow();
        (row[0], row[1], row[2], row[3], row[4]) = ("2", "1", "22", "43864723010002", "1");
        // Parameters are matched by their address string, so the exact CID, LN and Att text must
        // match.
        var plcMap = mk01.AllParameters.Single(p => p.Address.ToString() == "CID=7;LN=0.0.128.0.2.255;Att=2");
        plcMap.SetSelectiveGetResult(new ParameterSelectiveGetResult(table, plcMap.Address, DateTime.UtcNow));

        // The PLC settings as read: network 12345678, subnet 1.
        var plc = new PLC { ModemControl = 1 };
        plc.Key.Bytes = new byte[] { 0x12, 0x34, 0x56, 0x78, 0, 0, 0, 0x01 };
        // The PLC settings go in as a typed serialized value, and the export reads them back as
        // network and subnet.
        mk01.AllParameters.Single(p => p.Address.ToString() == "CID=1;LN=0.0.128.0.0.255;Att=2").SetValue(plc.SerializeWithType(), DateTimeOffset.UtcNow);
        var text = new MemoryStream();
        using (var writer = new StreamWriter(text))
            core.Exports.ExportNetTreeToCsv(writer, new[] { mk01 }, NetMapType.Plc, new Progress<double>(), timeout.Token);

        var lines = System.Text.Encoding.UTF8.GetString(text.ToArray()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // A header line plus one line for the one communicator.
        Assert.Equal(2, lines.Length);
        Assert.Contains("'50000023010001'", lines[1]);
        Assert.Contains(";PLC;12345678.1;", lines[1]);
        // The meter's serial is quoted, and the address 22 from the row's third cell follows it.
        Assert.Contains("\"'43864723010002'\";22;", lines[1]);
    }

    /// <summary> A serializable type that no read table holds; it records being built. </summary>
    [Serializable]
    public sealed class NotATable
    {
        /// <summary>
        /// Static, so each test that uses it resets it first; it becomes true only if an instance
        /// is deserialized.
        /// </summary>
        public static bool Built;
        [System.Runtime.Serialization.OnDeserialized] private void Done(System.Runtime.Serialization.StreamingContext context) => Built = true;
    }

    /// <summary> The stored blob of a type other than a read table. </summary>
    private static byte[] NotATableBlob()
    {
        var stream = new MemoryStream();
        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new NotATable());
        return stream.ToArray();
    }

    [Fact]
    public async Task PlcNetMap_BuildsNothingButATableFromTheDeviceBytes()
    {
        var mk01 = await Mk01();
        // Clears the flag that an earlier test may have set.
        NotATable.Built = false;
        mk01.AllParameters.Single(p => p.Address.ToString() == "CID=7;LN=0.0.128.0.2.255;Att=2").SetValue(NotATableBlob(), DateTimeOffset.UtcNow);

        // Decoding happens when the net map devices are enumerated, and that is where the refusal
        // is thrown.
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => mk01.NetMap.Plc.Devices.ToList());
        // The flag stays false, so `OnDeserialized` never ran and no instance was built.
        Assert.False(NotATable.Built);
    }

    [Fact]
    public async Task ThreePhaseStatistics_BuildNothingButATableFromTheStoredBytes()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC04)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        NotATable.Built = false;
        // Decoding is again lazy: storing the blob succeeds, and only `Records()` throws.
        var statistics = meter.PowerQualityIndices.ProlongedEventStatistics;
        statistics.AllParameters.Single().SetValue(NotATableBlob(), DateTimeOffset.UtcNow);

        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => statistics.Records().ToList());
        Assert.False(NotATable.Built);
    }

    [Fact]
    public async Task EventLog_DecodedFromTheReadTable()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC04)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        var log = meter.Events.Registration;
        // Before any table is stored, the log reports itself clean.
        Assert.True(log.IsClean);

        // Two columns: a clock value (class 8) and an event code (class 1); code 1 is the one
        // whose text is asserted below.
        var table = new Table(new ValueDefinition(7, "1.0.99.98.0.255", 2),
            new[] { new ValueDefinition(8, "0.0.1.0.0.255", 2), new ValueDefinition(1, "0.0.96.11.0.255", 2) });
        var row = table.AddRow();
        (row[0], row[1]) = ("2026-12-13 10:00:00+03:00", "1");
        log.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, log.Address, DateTime.UtcNow));

        var record = log.Events().Single();
        Assert.Equal((new DateTimeOffset(2026, 12, 13, 10, 0, 0, TimeSpan.FromHours(3)), 1), (record.Timestamp, record.EventCode));
        Assert.Equal("Фаза A - пропадание напряжения", record.EventText);
    }
    [Fact]
    public async Task Profiles_DecodedFromTheReadTables()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC04)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);

        // Load profile: time, status, A+, A-, R+, R-, Ua, Ub, Uc.
        var record = ReadLoadProfile(meter, "229.5", "230.1", "228.7");
        // Cells map by position: A+ is cell 2 (1.5), R+ is cell 4 (0.25), and Ua is cell 6
        // (229.5).
        Assert.Equal((new DateTimeOffset(2026, 12, 13, 10, 30, 0, TimeSpan.FromHours(3)), 1.5, 0.25, 229.5), (record.Timestamp, record.APlus, record.RPlus, record.Ua));

        // Billing profile: time, A+ with its four tariffs, A- with its four, R+, R-.
        var month = meter.Profiles.MonthProfile;
        var table = new Table(new ValueDefinition(7, "1.0.98.1.0.255", 2), Enumerable.Range(0, 13).Select(_ => new ValueDefinition()));
        var row = table.AddRow();
        row[0] = "2026-12-01 00:00:00+03:00";
        // Each cell i holds i, so every asserted value names its column: A+ total is 1, tariff 3
        // of A+ is 4, A- total is 6, R+ is 11 and R- is 12.
        for (var i = 1; i < 13; i++) row[i] = i.ToString();
        month.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, month.Address, DateTime.UtcNow));
        var bill = month.Records().Single();
        Assert.Equal((1.0, 4.0, 6.0, 11.0, 12.0), (bill.APlus, bill.APlus3, bill.AMinus, bill.RPlus, bill.RMinus));
    }
    [Fact]
    public async Task IntervalProfile_PhaseVoltagesOfThreePhaseMetersOnly()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>());

        // The C04 is tagged with phase accounting: Ub and Uc come from the buffer; the C05 is not and reads only Ua.
        var c04 = ReadLoadProfile((MeterDevice)core.AddDevice(channel, "42935923010001", 21), "226.1", "228.0", "227.7");
        Assert.Equal((226.1, 228.0, 227.7), (c04.Ua, c04.Ub, c04.Uc));
        var c05 = ReadLoadProfile((MeterDevice)core.AddDevice(channel, "43864723010002", 22), "226.1");
        // The C05 row has only the Ua cell, and Ub and Uc stay 0.0 instead of being read.
        Assert.Equal((226.1, 0.0, 0.0), (c05.Ua, c05.Ub, c05.Uc));
    }

    /// <summary> One interval-profile row as a read leaves it: time, status, A+, A-, R+, R-, then the given voltages. </summary>
    private static ProfileRecord ReadLoadProfile(MeterDevice meter, params string[] voltages)
    {
        var load = meter.Profiles.IntervalProfile;
        // Six fixed cells, then however many voltages the caller gives; the column count follows
        // the total.
        var cells = new[] { "2026-12-13 10:30:00+03:00", "0", "1.5", "0", "0.25", "0" }.Concat(voltages).ToArray();
        var table = new Table(new ValueDefinition(7, "1.0.99.1.0.255", 2), cells.Select(_ => new ValueDefinition()));
        var row = table.AddRow();
        for (var i = 0; i < cells.Length; i++) row[i] = cells[i];
        load.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, load.Address, DateTime.UtcNow));
        // Exactly one record is expected because exactly one row was stored.
        return load.Records().Single();
    }

    /// <summary> An MK01 communicator on a new TCP/IP channel. </summary>
    private static async Task<ValneviaMk01> Mk01()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        // The communicator is added by its dictionary object and a serial-number property, not by
        // serial and address as the meters are.
        return (ValneviaMk01)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            space.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A), new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") });
    }

    /// <summary> A USPD log as a read leaves it: index, meter address, serial, time, then twelve energies as structures in Wh. </summary>
    private static void ReadLog(DateUspdLogs log, string logicalName, DateTime at, params (string Index, string Address, string Serial, string Time)[] rows)
    {
        // 16 columns: four identifying cells, then twelve energy cells.
        var table = new Table(new ValueDefinition(7, logicalName, 2), Enumerable.Range(0, 16).Select(_ => new ValueDefinition()));
        foreach (var (index, address, serial, time) in rows)
        {
            var row = table.AddRow();
            (row[0], row[1], row[2], row[3]) = (index, address, serial, time);
            // Cell i holds i × 1000 Wh, so the decoded kWh value equals the column index.
            for (var i = 4; i < 16; i++) row[i] = $"<Structure><Item><Value>{i * 1000}</Value></Item></Structure>";
        }
        // The read time `at` is stored with the result; the stats test ages records against it.
        log.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, log.Address, at));
    }

    [Fact]
    public async Task UspdMonthLog_DecodedFromTheReadTable()
    {
        var log = (await Mk01()).Uspd.MonthLogs;
        ReadLog(log, "1.0.98.1.0.255", DateTime.UtcNow, ("5", "22", "43864723010002", "2026-12-01 00:00:00+03:00"));

        var record = log.Events().Single();
        Assert.Equal((5, 22, "43864723010002", new DateTimeOffset(2026, 12, 1, 0, 0, 0, TimeSpan.FromHours(3))),
            (record.Index, record.DeviceAddress, record.SerialNumber, record.Date));
        // Traced through `ReadLog`: column 4 holds 4000 Wh, read as 4.0; column 9 gives 9.0 and
        // column 15 gives 15.0.
        Assert.Equal((4.0, 9.0, 15.0), (record.ActiveDirectPlusTariffSumm, record.ActiveDirectMinusTariffSumm, record.ReactiveDirectMinus));
    }

    [Fact]
    public async Task UspdStats_CountAndAgeTheMetersOfTheDayLog()
    {
        var mk01 = await Mk01();
        // The day log read at 10:00: the C05 logged that day, the C04 three days before.
        ReadLog(mk01.Uspd.DayLogs, "1.0.98.2.0.255", new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc),
            ("1", "22", "43864723010002", "2026-12-13 09:00:00+00:00"), ("2", "21", "42935923010001", "2026-12-10 09:00:00+00:00"));

        // All meters, then one of each type.
        var counts = await UspdStatsCalculator.GetCountStats(await UspdStatsCalculator.GetRecords(new[] { mk01 }));
        // The first count is every meter in the day log (2), then one per device type (1 and 1).
        Assert.Equal(new[] { 2, 1, 1 }, counts.Counts.Select(c => c.Value));
        var delays = await UspdStatsCalculator.GetDataDelayStats(new[] { mk01 }, counts.Devices);
        // Against the 10:00 read time, the C05's record from an hour earlier counts as actual, and
        // the C04's, three days old, falls in the two-or-more-days group.
        Assert.Equal(("43864723010002", "42935923010001"), (delays.Actual.Single().SerialNumber, delays.TwoAndMoreDaysDelay.Single().SerialNumber));
    }

    [Fact]
    public async Task SimSettings_ShownAtTheirOwnCardsAddresses()
    {
        var mk01 = await Mk01();
        // Reads a parameter's current value by address and casts it to string, so it suits only
        // text values such as the APN.
        string At(string address) => (string)mk01.AllParameters.Single(p => p.Address.ToString() == address).Value;

        // Each card's settings as read, in the data of its own object (LN 0.0.128.5.6.255 and 0.0.128.5.7.255).
        foreach (var (card, apn) in new[] { ("6", "first.apn"), ("7", "second.apn") })
            mk01.AllParameters.Single(p => p.Address.ToString() == $"CID=1;LN=0.0.128.5.{card}.255;Att=2")
                .SetValue(new SIM { APN = apn }.SerializeWithType(), DateTimeOffset.UtcNow);

        // Each card's settings were written at class 1 attribute 2 and show up at class 0
        // attribute 3 of the same LN, so neither card's APN lands on the other.
        Assert.Equal(("first.apn", "second.apn"), (At("CID=0;LN=0.0.128.5.6.255;Att=3"), At("CID=0;LN=0.0.128.5.7.255;Att=3")));
    }

    [Fact]
    public async Task PowerQualityStatistics_DecodedFromTheReadTable()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC05)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "43864723010002", 22);

        // A day: six statistics (f-, f+, Uu-, Uu+, U-, U+), each max, 95 %, times NDO, PDO, marked, measured.
        var stats = Enumerable.Range(0, 6).Select(k => "<ITEM><ITEM>" + string.Concat(new[] { $"{50 + k}.5", "50.1", "0", "0", "36", "1440" }
            .Select(v => $"<ITEM><Value>{v}</Value></ITEM>")) + "</ITEM></ITEM>");
        var statistics = meter.PowerQualityIndices.ProlongedEventStatistics;
        var table = new Table(new ValueDefinition(7, "0.0.21.0.142.255", 2), new[] { new ValueDefinition(), new ValueDefinition() });
        var row = table.AddRow();
        (row[0], row[1]) = ("2026-12-13 00:00:00", "<ITEM>" + string.Concat(stats) + "</ITEM>");
        statistics.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, statistics.Address, DateTime.UtcNow));

        Assert.Equal((new DateTime(2026, 12, 13), 51.5), (statistics.Records().Single().Timestamp, statistics.Records().Single().FPlus.MaxValueInDay));
        // The relative duration is marked time over measured time: 36 / 1440 = 2.5 %.
        Assert.Equal((1440, 2.5), (statistics.Durations.Measuring, statistics.Durations.MarkedDataRelativeDuration));
    }
    [Fact]
    public async Task MeasuresAndEnergy_DecodedFromTheReadValues()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC04)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);

        // Ua as read: the value, its A-XDR type and the scaler_unit {integer -1, enum volt}.
        var ua = meter.Measures.Ua;
        ua.Value.SetValue(2295, DateTimeOffset.UtcNow);
        ua.ValueType.SetValue((int)DataType.LongUnsigned, DateTimeOffset.UtcNow);
        // The scaler -1 gives a factor of 10^-1, which is the 0.1 asserted below.
        ua.DotPosition.SetValue(new byte[] { 0x02, 0x02, 0x0F, 0xFF, 0x16, 0x23 }, DateTimeOffset.UtcNow);
        meter.Energy.PE.SetValue(1234.5, DateTimeOffset.UtcNow);

        // The value stays the raw 2295 and is not multiplied by the scaler.
        Assert.Equal((2295.0, DataType.LongUnsigned), (ua.Value.Value, ua.ValueType.Value));
        Assert.Equal(0.1, ua.DotPosition.Value, 6);
        Assert.Equal(1234.5, meter.Energy.PE.Value);
    }
}
