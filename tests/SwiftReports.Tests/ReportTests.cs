using ClosedXML.Excel;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Model.Reports.PowerQuality;
using Valnevia.Swift.Model.Reports.Profiles;
using Valnevia.Swift.Model.Reports.NetMap;
using Valnevia.Swift.Model.Reports.PowerQuality.ThreePhase;
using Xunit;

namespace SwiftReports.Tests;

public class ReportTests
{
    private static string TempXlsx() => Path.Combine(Path.GetTempPath(), $"swift-report-{Guid.NewGuid():N}.xlsx");

    public record MeterRow(string Serial, string State, int Internal);

    private sealed class MeterSheet(IReadOnlyList<MeterRow> rows) : Sheet<MeterRow>(rows)
    {
        public override string Name => "Приборы/связь";
        protected override string GetHeadByPropertyName(string propertyName) =>
            propertyName switch { nameof(MeterRow.Serial) => "Серийный номер", nameof(MeterRow.State) => "Состояние", _ => null };
    }

    [Fact]
    public void SimpleTable_ExportsSheetAndPaintsMatchingRows()
    {
        var file = TempXlsx();
        ExcelClosedXmlGenerator.Generate(new ISheet[] { new MeterSheet(new[] { new MeterRow("0017", "Нет связи", 1), new MeterRow("0018", "Есть", 2) }) },
            file, CancellationToken.None, "Нет связи");

        using var book = new XLWorkbook(file);
        var sheet = book.Worksheet("Приборы-связь");
        Assert.Equal("Приборы/связь", sheet.Cell("A1").GetString());
        Assert.Equal(new[] { "Серийный номер", "Состояние", "" }, new[] { "A3", "B3", "C3" }.Select(a => sheet.Cell(a).GetString()));
        Assert.Equal(new[] { "0017", "Нет связи", "0018", "Есть" }, new[] { "A4", "B4", "A5", "B5" }.Select(a => sheet.Cell(a).GetString()));
        Assert.Equal(XLColor.LightPink, sheet.Cell("A4").Style.Fill.BackgroundColor);
        Assert.Equal(XLColor.TeaGreen, sheet.Cell("A5").Style.Fill.BackgroundColor);
    }

    [Fact]
    public void NetMapReport_WithoutConcentratorsKeepsSheetsAndHighlightsLostAndBadLinks()
    {
        var file = TempXlsx();
        NetMapReport.Generate(Array.Empty<ValneviaMk01>(), file, CancellationToken.None, new Progress<double>());

        using var book = new XLWorkbook(file);
        foreach (var sheet in new[] { book.Worksheet("PLC"), book.Worksheet("ZigBee") })
        {
            Assert.Equal("Качество связи", sheet.Cell("E3").GetString());
            Assert.True(sheet.Row(4).IsEmpty());
            var formats = sheet.ConditionalFormats.ToArray();
            Assert.Equal(new[] { $"$E4=\"{ConnectQuality.Gone.ToLocString()}\"", $"$E4=\"{ConnectQuality.Bad.ToLocString()}\"" },
                formats.Select(f => f.Values.Values.Single().Value));
            Assert.All(formats, f => Assert.Equal("A4:E60000", f.Range.RangeAddress.ToString()));
        }
    }

    private static string Stat(int overLimit2 = 0, int overLimit1 = 0) =>
        $"<ITEM><ITEM><ITEM><Value>1.5</Value></ITEM><ITEM><Value>1.0</Value></ITEM><ITEM><Value>{overLimit1}</Value></ITEM><ITEM><Value>{overLimit2}</Value></ITEM><ITEM><Value>0</Value></ITEM><ITEM><Value>1440</Value></ITEM></ITEM></ITEM>";

    [Fact]
    public async Task ThreePhasePowerLineTestReport_FillsProtocolWithVerdicts()
    {
        var (core, channel) = await SwiftModel.Open();
        var meter = (ThreePhaseMeterDevice)core.AddDevice(channel, "42935923010001", 21);
        // One day of prolonged statistics: 18 items (F-, F+, K0, K2, voltages ...), each max, 95 %, minutes beyond
        // the first and the second limit, marked and measured minutes. Phase A goes 10 minutes beyond the second
        // limit, K0 144 minutes (10 %) beyond the first: both fail; frequency and K2 pass.
        var items = Enumerable.Range(0, 18).Select(i => i == 15 ? Stat(overLimit2: 10) : i == 2 ? Stat(overLimit1: 144) : Stat());
        meter.Get("CID=7;LN=0.0.21.0.142.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2024-03-05T14:30:00+03:00", $"<ITEM>{string.Concat(items)}</ITEM>" }),
            DateTimeOffset.Now);
        var file = TempXlsx();

        PowerLineTestReport.Generate(new PowerLineTestReportSummary { ProtocolNumber = 12, Customer = "ООО Сеть" }, meter, file);

        using var book = new XLWorkbook(file);
        var sheet = book.Worksheet(1);
        IXLCell[] Line(string label) => sheet.Column(1).CellsUsed(c => c.GetString() == label).Single().WorksheetRow().Cells(2, 9).ToArray();
        Assert.EndsWith("№ 12", sheet.Cell("A1").GetString());
        Assert.Equal("ООО Сеть", Line("Заказчик")[0].GetString());
        Assert.Equal((new DateTime(2024, 3, 5), new DateTime(2024, 3, 6)), (Line("Начало испытаний")[0].GetDateTime(), Line("Окончание испытаний")[0].GetDateTime()));
        Assert.Equal(57.7, Line("Номинальное напряжение, В")[0].GetDouble());
        Assert.Equal(new[] { 1.0, 1.5, 0, 0 }, Line("K2U, %").Take(4).Select(c => c.GetDouble()));
        Assert.Equal(10, Line("K0U, %")[2].GetDouble(), 6);
        Assert.Equal(1000.0 / 1440, Line("T2 по фазам A, B, C")[0].GetDouble(), 6);
        Assert.Equal(0, Line("Перенапряжение 180%")[5].GetDouble());
        var verdicts = sheet.Column(2).CellsUsed(c => c.GetString().Contains("ГОСТ")).Select(c => c.GetString().ToUpper()).ToArray();
        Assert.Equal(new[] { false, true, false, true }, verdicts.Select(v => v.Contains("НЕ СООТВЕТСТВУЕТ")));
    }

    [Fact]
    public async Task ProfilesReport_WritesBillingRowsAndIntervalIncrements()
    {
        var (core, channel) = await SwiftModel.Open();
        var meter = (MeterDevice)core.AddDevice(channel, "42935923010001", 21);
        // Interval profile as the meter returns it, newest first: time, status, A+, A-, R+, R- (Wh), Ua, Ub, Uc.
        meter.Get("CID=7;LN=1.0.99.1.0.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2024-03-01T01:30:00+03:00", "128", "1750", "0", "40", "0", "230", "230", "230" },
            new[] { "2024-03-01T01:00:00+03:00", "0", "1300", "0", "30", "0", "230", "230", "230" },
            new[] { "2024-03-01T00:30:00+03:00", "0", "1000", "0", "20", "0", "230", "230", "230" }), DateTimeOffset.Now);
        // Day profile: time, A+ and its four tariffs, A- and its four tariffs, R+, R- (Wh).
        meter.Get("CID=7;LN=1.0.98.2.0.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2024-03-01T00:00:00+03:00", "12345", "10000", "2345", "0", "0", "0", "0", "0", "0", "0", "500", "0" }), DateTimeOffset.Now);
        var file = TempXlsx();

        ProfilesReport.Generate(new[] { meter }, file, CancellationToken.None, new Progress<double>(), true);

        using var book = new XLWorkbook(file);
        var day = book.Worksheet("Суточный");
        Assert.Equal((new DateTime(2024, 3, 1), "+03:00", 12.345, 10.0, 2.345, 0.5),
            (day.Cell("C4").GetDateTime(), day.Cell("D4").GetString(), day.Cell("F4").GetDouble(), day.Cell("G4").GetDouble(), day.Cell("H4").GetDouble(), day.Cell("P4").GetDouble()));
        Assert.True(book.Worksheet("Месячный").Row(4).IsEmpty());
        // Each increment is taken against the record before it, oldest first, and keeps the later record's status.
        var diff = book.Worksheet("Приращения");
        Assert.Equal(new[] { new DateTime(2024, 3, 1, 1, 0, 0), new DateTime(2024, 3, 1, 1, 30, 0) }, new[] { "C4", "C5" }.Select(a => diff.Cell(a).GetDateTime()));
        Assert.Equal(new[] { "", Valnevia.Swift.Strings.Properties.Resources.ProfileCutStatePowerOff }, new[] { "F4", "F5" }.Select(a => diff.Cell(a).GetString()));
        Assert.Equal(0.3, diff.Cell("G4").GetDouble(), 9);
        Assert.Equal(0.45, diff.Cell("G5").GetDouble(), 9);
        Assert.Equal(0.01, diff.Cell("I5").GetDouble(), 9);
        Assert.True(diff.Row(6).IsEmpty());
    }
}
