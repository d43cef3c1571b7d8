/*
 * Generates each Excel report into a temporary file and reads it back with ClosedXML to check
 * sheet names, cell values and styling. The simple-table test drives the generator with a small
 * sheet type of its own. The other tests add devices to a model from SwiftModel.Open, store raw
 * table blobs in device parameters, run one report and check chosen cells. In the list-style
 * reports, data starts at row 4. An empty row after the last expected row shows that no extra
 * records were written.
 */
using ClosedXML.Excel;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Model.Reports.PowerQuality;
using Valnevia.Swift.Model.Reports.Profiles;
using Valnevia.Swift.Model.Reports.UspdLog;
using Valnevia.Swift.Model.Reports.NetMap;
using Valnevia.Swift.Model.Reports.EventLogs;
using Valnevia.Swift.Model.Objects;
using Valnevia.Data.Space;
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
        /// <summary>
        /// Returning null for Internal leaves its header cell empty, but the column is still
        /// written, as C3 shows.
        /// </summary>
        protected override string GetHeadByPropertyName(string propertyName) =>
            propertyName switch { nameof(MeterRow.Serial) => "Серийный номер", nameof(MeterRow.State) => "Состояние", _ => null };
    }

    [Fact]
    public void SimpleTable_ExportsSheetAndPaintsMatchingRows()
    {
        var file = TempXlsx();
        // The last argument is the text to highlight: the row containing it must be light pink and
        // the other row tea green.
        ExcelClosedXmlGenerator.Generate(new ISheet[] { new MeterSheet(new[] { new MeterRow("0017", "Нет связи", 1), new MeterRow("0018", "Есть", 2) }) },
            file, CancellationToken.None, "Нет связи");

        using var book = new XLWorkbook(file);
        // The worksheet is found under a name with '-' where Name has '/', while A1 shows Name
        // unchanged. Headers are in row 3 and data starts in row 4.
        var sheet = book.Worksheet("Приборы-связь");
        Assert.Equal("Приборы/связь", sheet.Cell("A1").GetString());
        Assert.Equal(new[] { "Серийный номер", "Состояние", "" }, new[] { "A3", "B3", "C3" }.Select(a => sheet.Cell(a).GetString()));
        Assert.Equal(new[] { "0017", "Нет связи", "0018", "Есть" }, new[] { "A4", "B4", "A5", "B5" }.Select(a => sheet.Cell(a).GetString()));
        Assert.Equal(XLColor.LightPink, sheet.Cell("A4").Style.Fill.BackgroundColor);
        Assert.Equal(XLColor.TeaGreen, sheet.Cell("A5").Style.Fill.BackgroundColor);
    }

    [Fact]
    public async Task NetMapReport_ListsConcentratorMetersAndHighlightsLostAndBadLinks()
    {
        var (core, channel) = await SwiftModel.Open();
        var mk01 = (ValneviaMk01)core.AddDevice(channel, core.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A), new[]
            { new SimplePropertyValue(PropertyType.DeviceAddressRaw, 16), new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") });
        // The serial number is set as a parameter value as well as given at creation, and the
        // report's first column shows it.
        mk01.Common.SerialNumber.SetValue("50000023010001", DateTimeOffset.Now);
        // PLC net map rows: id, parent id, address, serial number, quality; the concentrator's own record is left out.
        mk01.Get("CID=7;LN=0.0.128.0.2.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2", "1", "21", "42935923010001", "0" }, new[] { "65535", "1", "22", "43864723010002", "1" }), DateTimeOffset.Now);
        var file = TempXlsx();

        NetMapReport.Generate(new[] { mk01 }, file, CancellationToken.None, new Progress<double>());

        using var book = new XLWorkbook(file);
        var plc = book.Worksheet("PLC");
        // Columns A to E hold the concentrator serial, the meter type text, the meter serial, the
        // address and the quality. Quality 0 shows as Bad and 1 as Gone.
        Assert.Equal(new[] { "50000023010001", "Счётчик электроэнергии трёхфазный С-04", "42935923010001", "21", ConnectQuality.Bad.ToLocString() },
            plc.Row(4).Cells(1, 5).Select(c => c.GetFormattedString()));
        Assert.Equal(new[] { "43864723010002", "22", ConnectQuality.Gone.ToLocString() }, plc.Row(5).Cells(3, 5).Select(c => c.GetFormattedString()));
        Assert.True(plc.Row(6).IsEmpty());
        // The ZigBee sheet gets no rows from this table.
        Assert.True(book.Worksheet("ZigBee").Row(4).IsEmpty());
        foreach (var sheet in book.Worksheets)
        {
            var formats = sheet.ConditionalFormats.ToArray();
            // Every sheet carries two conditional formats, Gone then Bad. Both test column E of
            // row 4 and cover A4:E60000, so the colour follows the quality text on each row up to
            // 60000.
            Assert.Equal(new[] { $"$E4=\"{ConnectQuality.Gone.ToLocString()}\"", $"$E4=\"{ConnectQuality.Bad.ToLocString()}\"" },
                formats.Select(f => f.Values.Values.Single().Value));
            Assert.All(formats, f => Assert.Equal("A4:E60000", f.Range.RangeAddress.ToString()));
        }
    }

    [Fact]
    public async Task EventLogReport_ListsEachLogNewestFirst()
    {
        var (core, channel) = await SwiftModel.Open();
        var meter = core.AddDevice(channel, "42935923010001", 21);
        // Config log rows: timestamp, event code.
        meter.Get("CID=7;LN=0.0.21.0.129.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2024-03-01T10:00:00+03:00", "1" }, new[] { "2024-03-02T11:30:00+03:00", "2" }), DateTimeOffset.Now);
        var file = TempXlsx();

        EventLogReport.Generate(new[] { meter }, file, CancellationToken.None, new Progress<double>());

        using var book = new XLWorkbook(file);
        var sheet = book.Worksheet(1);
        // The later record comes first: row 4 has event code 0x0002 with 1 in column E, and row 5
        // has 0x0001 with 0. Cells are read as numbers, dates or strings by their stored type, so
        // one array can compare them.
        Assert.Equal(new object[] { meter.NameOrAddress(), "42935923010001", "Счётчик электроэнергии трёхфазный С-04",
                Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesConfig, 1.0, new DateTime(2024, 3, 2, 11, 30, 0), "+03:00",
                Common.Strings.Properties.Resources.Winter, "0x0002", "Фаза A - восстановление напряжения" },
            sheet.Row(4).Cells(1, 10).Select(c => c.Value.IsNumber ? c.Value.GetNumber() : c.Value.IsDateTime ? c.Value.GetDateTime() : (object)c.GetString()));
        Assert.Equal(new[] { "0", "0x0001" }, new[] { "E5", "I5" }.Select(a => sheet.Cell(a).GetFormattedString()));
        Assert.True(sheet.Row(6).IsEmpty());
    }

    /// <summary>
    /// Builds one statistics item as nested ITEM elements. Its 1440 measured minutes make a full
    /// day, so 144 minutes beyond a limit counts as 10 %.
    /// </summary>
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
        // Line finds the single row whose column A equals the label and returns its cells from B
        // to I.
        IXLCell[] Line(string label) => sheet.Column(1).CellsUsed(c => c.GetString() == label).Single().WorksheetRow().Cells(2, 9).ToArray();
        Assert.EndsWith("№ 12", sheet.Cell("A1").GetString());
        Assert.Equal("ООО Сеть", Line("Заказчик")[0].GetString());
        // Start and end are whole days, midnight of the record's day and the next midnight, even
        // though the timestamp falls mid-afternoon.
        Assert.Equal((new DateTime(2024, 3, 5), new DateTime(2024, 3, 6)), (Line("Начало испытаний")[0].GetDateTime(), Line("Окончание испытаний")[0].GetDateTime()));
        Assert.Equal(57.7, Line("Номинальное напряжение, В")[0].GetDouble());
        // The report puts the 95 % value 1.0 before the maximum 1.5, followed by two zero limit
        // shares.
        Assert.Equal(new[] { 1.0, 1.5, 0, 0 }, Line("K2U, %").Take(4).Select(c => c.GetDouble()));
        Assert.Equal(10, Line("K0U, %")[2].GetDouble(), 6);
        // 10 of 1440 minutes is 10 × 100 / 1440 ≈ 0.694 %.
        Assert.Equal(1000.0 / 1440, Line("T2 по фазам A, B, C")[0].GetDouble(), 6);
        Assert.Equal(0, Line("Перенапряжение 180%")[5].GetDouble());
        var verdicts = sheet.Column(2).CellsUsed(c => c.GetString().Contains("ГОСТ")).Select(c => c.GetString().ToUpper()).ToArray();
        // Four verdicts mention the standard; the first and third must be non-compliant.
        Assert.Equal(new[] { false, true, false, true }, verdicts.Select(v => v.Contains("НЕ СООТВЕТСТВУЕТ")));
    }

    [Fact]
    public async Task OnePhasePowerLineTestReport_FillsProtocolWithVerdicts()
    {
        var (core, channel) = await SwiftModel.Open();
        var meter = (ValneviaC05)core.AddDevice(channel, "43864723010001", 22);
        // Items F-, F+, U- and U+ (steady), U- and U+; frequency goes 144 minutes (10 %) beyond the first limit and fails.
        var items = Enumerable.Range(0, 6).Select(i => i == 1 ? Stat(overLimit1: 144) : Stat());
        meter.Get("CID=7;LN=0.0.21.0.142.255;Att=2").SetValue(SwiftModel.TableBlob(
            new[] { "2024-03-05T09:10:00+03:00", $"<ITEM>{string.Concat(items)}</ITEM>" }), DateTimeOffset.Now);
        var file = TempXlsx();

        Valnevia.Swift.Model.Reports.PowerQuality.OnePhase.PowerLineTestReport.Generate(new PowerLineTestReportSummary { ProtocolNumber = 3 }, meter, file);

        using var book = new XLWorkbook(file);
        var sheet = book.Worksheet(1);
        IXLCell[] Line(string label) => sheet.Column(1).CellsUsed(c => c.GetString() == label).Single().WorksheetRow().Cells(2, 7).ToArray();
        Assert.Equal((new DateTime(2024, 3, 5), new DateTime(2024, 3, 6)), (Line("Начало испытаний")[0].GetDateTime(), Line("Окончание испытаний")[0].GetDateTime()));
        // The fifth cell holds 10: 144 of 1440 minutes beyond the first limit.
        Assert.Equal(10, Line("Δf, Гц")[4].GetDouble(), 6);
        Assert.Equal(new[] { 1.5, 1.5, 0 }, Line("δU(-), δU(+), T2").Take(3).Select(c => c.GetDouble()));
        var verdicts = sheet.Column(2).CellsUsed(c => c.GetString().Contains("ГОСТ")).Select(c => c.GetString().ToUpper()).ToArray();
        // Two verdicts; only the first must be non-compliant.
        Assert.Equal(new[] { true, false }, verdicts.Select(v => v.Contains("НЕ СООТВЕТСТВУЕТ")));
    }

    [Fact]
    public async Task UspdLogReport_WritesConcentratorDayLog()
    {
        var (core, channel) = await SwiftModel.Open();
        var mk01 = (ValneviaMk01)core.AddDevice(channel, core.Dictionary.GetObjectByID((int)ObjectConsts.ValneviaMK01A), new[]
            { new SimplePropertyValue(PropertyType.DeviceAddressRaw, 16), new SimplePropertyValue(PropertyType.SerialNumber, "50000023010001") });
        // Day log rows: index, meter address, meter serial, time, then A+ (sum, T1..T4), A- (sum, T1..T4), R+, R- as DLMS items (Wh; the log gives kWh).
        static string Item(int value) => $"<ITEM><ITEM><Value>{value}</Value></ITEM></ITEM>";
        // Twelve energy values follow the index, address, serial and time. Each is divided by 1000
        // in the sheet, so 1500 becomes 1.5 and 4 becomes 0.004.
        mk01.Get("CID=7;LN=1.0.98.2.0.255;Att=2").SetValue(SwiftModel.TableBlob(new[] { "7", "21", "42935923010001", "2024-03-01T00:00:00+03:00" }
            .Concat(new[] { 1500, 1000, 500, 0, 0, 20, 20, 0, 0, 0, 300, 4 }.Select(Item)).ToArray()), DateTimeOffset.Now);
        var file = TempXlsx();

        UspdLogReport.Generate(new Device[] { mk01 }, file, CancellationToken.None, new Progress<double>());

        using var book = new XLWorkbook(file);
        var day = book.Worksheet("Суточный");
        // Row 4 holds the device's name or address, the meter serial, index 7, the day, the
        // offset, the season text and the twelve converted values.
        Assert.Equal(new object[] { mk01.NameOrAddress(), "42935923010001", 7.0, new DateTime(2024, 3, 1), "+03:00", Common.Strings.Properties.Resources.Winter,
                1.5, 1.0, 0.5, 0.0, 0.0, 0.02, 0.02, 0.0, 0.0, 0.0, 0.3, 0.004 },
            day.Row(4).Cells(1, 18).Select(c => c.Value.IsNumber ? c.Value.GetNumber() : c.Value.IsDateTime ? c.Value.GetDateTime() : (object)c.GetString()));
        Assert.True(day.Row(5).IsEmpty());
        // A day log alone adds no rows to the events sheet.
        Assert.True(book.Worksheet("События").Row(4).IsEmpty());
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
        // F, G and H hold A+ and its first two tariffs, so 12345 Wh becomes 12.345. P holds R+,
        // 500 becomes 0.5.
        Assert.Equal((new DateTime(2024, 3, 1), "+03:00", 12.345, 10.0, 2.345, 0.5),
            (day.Cell("C4").GetDateTime(), day.Cell("D4").GetString(), day.Cell("F4").GetDouble(), day.Cell("G4").GetDouble(), day.Cell("H4").GetDouble(), day.Cell("P4").GetDouble()));
        // No month profile was given, so the monthly sheet stays empty.
        Assert.True(book.Worksheet("Месячный").Row(4).IsEmpty());
        // Each increment is taken against the record before it, oldest first, and keeps the later record's status.
        var diff = book.Worksheet("Приращения");
        // Three records give two increments, each dated by the later record. A+ gives 1300 − 1000
        // = 300 Wh, so G4 is 0.3, and 1750 − 1300 = 450, so G5 is 0.45. R+ gives 40 − 30 = 10, so
        // I5 is 0.01.
        Assert.Equal(new[] { new DateTime(2024, 3, 1, 1, 0, 0), new DateTime(2024, 3, 1, 1, 30, 0) }, new[] { "C4", "C5" }.Select(a => diff.Cell(a).GetDateTime()));
        // Status 128 on the newest record shows as the power-off text on its increment row. Status
        // 0 leaves F4 empty.
        Assert.Equal(new[] { "", Valnevia.Swift.Strings.Properties.Resources.ProfileCutStatePowerOff }, new[] { "F4", "F5" }.Select(a => diff.Cell(a).GetString()));
        Assert.Equal(0.3, diff.Cell("G4").GetDouble(), 9);
        Assert.Equal(0.45, diff.Cell("G5").GetDouble(), 9);
        Assert.Equal(0.01, diff.Cell("I5").GetDouble(), 9);
        Assert.True(diff.Row(6).IsEmpty());
    }
}
