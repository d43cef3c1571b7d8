using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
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
        Assert.IsType<ValneviaC05>(core.AddDevice(channel, "43864723010002", 22));
        Assert.IsType<ValneviaC07>(core.AddDevice(channel, "42635223010003", 23));
        var mk01 = Assert.IsType<ValneviaMk01>(core.AddDevice(channel, space.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A),
            new[] { new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") }));

        // The PLC net map as a selective read leaves it: a table of id, parent, address, serial, quality.
        var columns = Enumerable.Range(0, 5).Select(_ => new ValueDefinition());
        var table = new Table(new ValueDefinition(7, "0.0.128.0.2.255", 2), columns);
        var row = table.AddRow();
        (row[0], row[1], row[2], row[3], row[4]) = ("2", "1", "22", "43864723010002", "1");
        var plcMap = mk01.AllParameters.Single(p => p.Address.ToString() == "CID=7;LN=0.0.128.0.2.255;Att=2");
        plcMap.SetSelectiveGetResult(new ParameterSelectiveGetResult(table, plcMap.Address, DateTime.UtcNow));

        // The PLC settings as read: network 12345678, subnet 1.
        var plc = new PLC { ModemControl = 1 };
        plc.Key.Bytes = new byte[] { 0x12, 0x34, 0x56, 0x78, 0, 0, 0, 0x01 };
        mk01.AllParameters.Single(p => p.Address.ToString() == "CID=1;LN=0.0.128.0.0.255;Att=2").SetValue(plc.SerializeWithType(), DateTimeOffset.UtcNow);
        var text = new MemoryStream();
        using (var writer = new StreamWriter(text))
            core.Exports.ExportNetTreeToCsv(writer, new[] { mk01 }, NetMapType.Plc, new Progress<double>(), timeout.Token);

        var lines = System.Text.Encoding.UTF8.GetString(text.ToArray()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(2, lines.Length);
        Assert.Contains("'50000023010001'", lines[1]);
        Assert.Contains(";PLC;12345678.1;", lines[1]);
        Assert.Contains("\"'43864723010002'\";22;", lines[1]);
    }

    [Fact]
    public async Task EventLog_DecodedFromTheReadTable()
    {
        var space = SwiftSpace.Create(out var storage);
        var core = await CoreTests.Open(space, storage);
        var meter = (ValneviaC04)core.AddDevice(core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), Array.Empty<SimplePropertyValue>()),
            "42935923010001", 21);
        var log = meter.Events.Registration;
        Assert.True(log.IsClean);

        var table = new Table(new ValueDefinition(7, "1.0.99.98.0.255", 2),
            new[] { new ValueDefinition(8, "0.0.1.0.0.255", 2), new ValueDefinition(1, "0.0.96.11.0.255", 2) });
        var row = table.AddRow();
        (row[0], row[1]) = ("2026-12-13 10:00:00+03:00", "1");
        log.AllParameters.Single().SetSelectiveGetResult(new ParameterSelectiveGetResult(table, log.Address, DateTime.UtcNow));

        var record = log.Events().Single();
        Assert.Equal((new DateTimeOffset(2026, 12, 13, 10, 0, 0, TimeSpan.FromHours(3)), 1), (record.Timestamp, record.EventCode));
        Assert.Equal("Фаза A - пропадание напряжения", record.EventText);
    }
}
