/*
 * Builds a two-sheet Excel workbook from the Elehant logs of the ClassicMeterDevice items in the
 * input, one sheet for interval records and one for daily records. Each record is paired with its
 * device and placed in an ElehantSheet. ExcelClosedXmlGenerator then writes the sheets to fileName
 * and honours the cancellation token.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Concentrator.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Concentrator
{
    public static class ConcentratorExporter
    {
        public static void Generate(IEnumerable<Device> devices, string fileName, CancellationToken token, IProgress<double> progress)
        {
            var classicDevices = devices.OfType<ClassicMeterDevice>();
            var first = classicDevices.First();
            var elehantLogs = first.ElehantLogs;

            // Flattens the records in device order, then record order, and wraps each one with its
            // device so the row can show the device. ToList materialises the records now because
            // ElehantSheet takes an IReadOnlyList.
            var elehantInterval = classicDevices.SelectMany(d => d.ElehantLogs.ElehantInterval.Records.Select(r => new ElehantReportRecord(d, r))).ToList();
            var elehantDaily = classicDevices.SelectMany(d => d.ElehantLogs.ElehantDaily.Records.Select(r => new ElehantReportRecord(d, r))).ToList();

            var sheets = new ISheet[] {
                new ElehantSheet(elehantInterval, $"{Strings.Properties.Resources.Elehant} {Strings.Properties.Resources.IntervalProfile}"),
                new ElehantSheet(elehantDaily, $"{Strings.Properties.Resources.Elehant} {Strings.Properties.Resources.DayProfile}")
            };
            ExcelClosedXmlGenerator.Generate(sheets, fileName, token);
        }
    }
}
