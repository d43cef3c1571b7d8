using ClosedXML.Excel;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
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
    public void NetMapReport_FillsTemplateAndHighlightsLostAndBadLinks()
    {
        var file = TempXlsx();
        NetMapReport.Generate(Array.Empty<ValneviaMk01>(), file, CancellationToken.None, new Progress<double>());

        using var book = new XLWorkbook(file);
        foreach (var name in new[] { "PLC", "ZigBee" })
        {
            var sheet = book.Worksheet(name);
            Assert.Equal("Качество связи", sheet.Cell("E3").GetString());
            Assert.True(sheet.Row(4).Cells(1, 5).All(c => c.IsEmpty()));
            var formats = sheet.ConditionalFormats.ToArray();
            Assert.Equal(new[] { $"$E4=\"{ConnectQuality.Gone.ToLocString()}\"", $"$E4=\"{ConnectQuality.Bad.ToLocString()}\"" },
                formats.Select(f => f.Values.Values.Single().Value));
            Assert.All(formats, f => Assert.Equal("A4:E60000", f.Range.RangeAddress.ToString()));
        }
    }

    [Fact]
    public void PowerLineTestConclusion_StatesEachVerdict()
    {
        var conclusion = new PowerLineTestConclusion { IsFCorrespond = true, IsUCorrespond = false };
        Assert.Contains("ЧАСТОТЫ СООТВЕТСТВУЕТ", conclusion.F.ToUpper());
        Assert.Contains("НАПРЯЖЕНИЯ НЕ СООТВЕТСТВУЕТ", conclusion.U.ToUpper());
    }
}
