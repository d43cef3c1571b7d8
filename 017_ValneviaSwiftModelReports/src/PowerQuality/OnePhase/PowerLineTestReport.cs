/*
 * Fills a single-phase power-quality test report from an Excel template and saves it to a file.
 * The meter overload of Generate reads the meter's power-quality indices, writes the report period
 * onto the summary, and passes the prolonged and random event statistics to the main overload. The
 * main overload loads the template and works out pass/fail flags into a PowerLineTestConclusion.
 * It then registers each object under a marker name, replaces the template's markers, and saves
 * the workbook.
 */
using System;
using System.Linq;
using VELRENIA.Model;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.OnePhase;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;
using Valnevia.Swift.Model.Reports;
using Valnevia.Swift.Strings.Properties;
using Syncfusion.XlsIO;

namespace Valnevia.Swift.Model.Reports.PowerQuality.OnePhase
{
    /// <summary>
    /// Holds the frequency and voltage pass/fail flags and turns each into report text. It is
    /// registered under the Conclusion marker name, so template markers can reach these properties.
    /// </summary>
    public class PowerLineTestConclusion
    {
        public bool IsFCorrespond { get; set; }
        public bool IsUCorrespond { get; set; }

        public string FTestConclusion
        {
            get
            {
                // Fills the resource format's placeholder with the upper-cased "corresponds" or
                // "not corresponds" resource text, chosen by IsFCorrespond; the string is rebuilt
                // on every read.
                return string.Format(Resources.PowerQualityFTestConclusion,
                                     IsFCorrespond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());
            }
        }
        public string UTestConclusion
        {
            get
            {
                // Same pattern as FTestConclusion, driven by IsUCorrespond and the voltage
                // conclusion format.
                return string.Format(Resources.PowerQualityUTestConclusion,
                                     IsUCorrespond ? Resources.Corresponds.ToUpper() : Resources.NotCorresponds.ToUpper());
            }
        }
    }

    public static class PowerLineTestReport
    {
        /// <summary>
        /// File name handed to BaseReport.LoadTemplate to open the single-phase template.
        /// </summary>
        private const string TemplateName = "Протокол испытаний электроэнергии для однофазной сети.xlsx";

        /// <summary>
        /// Marker variable names that the template's markers refer to. If one is renamed here but
        /// not in the template, those markers come out blank, because ApplyMarkers is called with
        /// ReplaceBlank.
        /// </summary>
        private const string SummaryVariable = "Summary";
        private const string ConclusionVariable = "Conclusion";
        private const string UDeviationsVariable = "U";
        private const string FDeviationsVariable = "F";
        private const string OvervoltageVariable = "Overvoltage";
        private const string VoltageFallVariable = "VoltageFall";
        private const string DurationsVariable = "Durations";

        public static void Generate(PowerLineTestReportSummary summary, ValneviaC05 meter, string fileName)
        {
            VELRENIA.Model.HopeToDevice.GetDeviceInfo(meter.Common.SerialNumber.Value);
            var indices = meter.PowerQualityIndices;
            // The report period comes from the first and last prolonged-statistics records; First
            // and Last throw InvalidOperationException when there are no records.
            summary.StartDate = indices.ProlongedEventStatistics.Records().First().Timestamp.Date;
            // Adding one day moves the stop to the midnight after the last record's day. For
            // example, a last record at 14:30 gives 00:00 of the next day, so the whole final day
            // lies inside the period.
            summary.StopDate = indices.ProlongedEventStatistics.Records().Last().Timestamp.Date.AddDays(1);
            Generate(summary,
                indices.ProlongedEventStatistics.VoltageDeviations,
                indices.ProlongedEventStatistics.FrequencyDeviations,
                indices.RandomEventStatistics.OvervoltageSummary,
                indices.RandomEventStatistics.VoltageFallSummary,
                indices.RandomEventStatistics.VoltageInterruptionSummary,
                indices.ProlongedEventStatistics.Durations,
                fileName);
        }

        public static void Generate(PowerLineTestReportSummary summary,
                                    VoltageDeviations u, FrequencyDeviations f,
                                    OvervoltageData overvoltage,
                                    VoltageFallData voltageFall,
                                    VoltageInterruptionData voltageInterruption,
                                    Durations durations, string fileName)
        {
            IWorkbook workbook;
            using (BaseReport.LoadTemplate(TemplateName, out workbook))
            {
                // Frequency passes only when T2 rounded to three decimals is zero and T1 is at
                // most 5. T2 = 0.0004 rounds to 0 and passes, while T2 = 0.002 fails; T1 = 5
                // passes, while 5.1 fails. Voltage is judged on T2 alone by the same rounding.
                var conclusion = new PowerLineTestConclusion
                {
                    IsFCorrespond = Math.Round(f.T2, 3) == 0 && f.T1 <= 5,
                    IsUCorrespond = Math.Round(u.T2, 3) == 0,
                };

                // Every variable must be registered before ApplyMarkers runs; any added afterwards
                // would not reach the sheet.
                var variables = workbook.CreateTemplateMarkersProcessor();
                variables.AddVariable(SummaryVariable, summary);
                variables.AddVariable(ConclusionVariable, conclusion);
                variables.AddVariable(UDeviationsVariable, u);
                variables.AddVariable(FDeviationsVariable, f);
                // Builds compound marker names such as "Overvoltage_U_120". Only the U_120
                // overvoltage level and the U_85 and U_70 fall levels are exposed to this
                // template.
                variables.AddVariable(string.Format("{0}_U_120", OvervoltageVariable), overvoltage.U_120);
                variables.AddVariable(string.Format("{0}_U_85", VoltageFallVariable), voltageFall.U_85);
                variables.AddVariable(string.Format("{0}_U_70", VoltageFallVariable), voltageFall.U_70);
                variables.AddVariable(DurationsVariable, durations);

                // Markers without a registered variable are blanked rather than left as raw marker
                // text. Saving comes next, so the file holds the filled values.
                variables.ApplyMarkers(UnknownVariableAction.ReplaceBlank);
                workbook.SaveAs(fileName);
                // Close runs after SaveAs and still inside the using block, before the object
                // returned by LoadTemplate is disposed.
                workbook.Close();
            }
        }
    }
}
