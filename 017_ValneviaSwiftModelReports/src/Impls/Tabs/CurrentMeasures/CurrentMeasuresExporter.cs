/*
 * Writes current measurement records to a one-sheet Excel workbook. Generate wraps each
 * CurrentMeasureRecord in a CurrentMeasuresReportRecord, hands the list to CurrentMeasuresSheet
 * and ExcelClosedXmlGenerator, then reports completion.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures.Sheets;
using Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Utils.Extensions;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.CurrentMeasures
{
    /// <summary>
    /// Input row in which every value is already a formatted string; A, B, C and SumABC become the
    /// PhaseA, PhaseB, PhaseC and Sum columns.
    /// </summary>
    public class CurrentMeasureRecord
    {
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string Timestamp { get; set; }
        public string ParameterName { get; set; }
        public string A { get; set; }
        public string B { get; set; }
        public string C { get; set; }
        public string SumABC { get; set; }
    }

    public static class CurrentMeasuresExporter
    {
        public static void Generate(IEnumerable<CurrentMeasureRecord> records, string fileName, CancellationToken cancelToken, IProgress<double> progress)
        {
            ExcelClosedXmlGenerator.Generate(new[] 
            {
                new CurrentMeasuresSheet(records.Select(r => new CurrentMeasuresReportRecord(r)).AsReadOnlyList())
            }, fileName, cancelToken : cancelToken);
            // Reached only after the workbook call returns, so an exception thrown inside that
            // call skips this report.
            progress.Report(1);
        }
    }
}
