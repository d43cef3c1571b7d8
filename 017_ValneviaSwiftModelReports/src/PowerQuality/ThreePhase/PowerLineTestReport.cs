/*
 * Fills a three-phase power-quality test report from an Excel template and saves it to a file. The
 * meter overload looks up device info by serial number and wraps its rated voltage in an
 * ExtendedInfo. It also sets the report period on the summary from the prolonged-statistics
 * records, then passes everything, including the K2 and K0 statistics, to the main overload. The
 * main overload works out pass/fail flags for frequency, voltage, K2 and K0, registers every
 * object under a marker name, applies the markers and saves the workbook.
 */
using System;
using System.Linq;
using VELRENIA.Model;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics;
using Valnevia.Swift.Model.Reports;
using Syncfusion.XlsIO;

namespace Valnevia.Swift.Model.Reports.PowerQuality.ThreePhase
{
    public static class PowerLineTestReport
    {
        /// <summary>
        /// File name handed to BaseReport.LoadTemplate to open the three-phase template.
        /// </summary>
        private const string TemplateName = "Протокол испытаний электроэнергии для трехфазной сети.xlsx";

        /// <summary>
        /// Marker variable names that the template's markers refer to. Markers whose names are not
        /// registered are blanked by ApplyMarkers, so these must match the template.
        /// </summary>
        private const string SummaryVariable = "Summary";
        private const string ConclusionVariable = "Conclusion";
        private const string UDeviationsVariable = "U";
        private const string FDeviationsVariable = "F";
        private const string OvervoltageVariable = "Overvoltage";
        private const string VoltageFallVariable = "VoltageFall";
        private const string VoltageInterruptionVariable = "VoltageInterruption";
        private const string DurationsVariable = "Durations";
        private const string ExtendedInfoVariable = "Info";
        private const string K2Variable = "K2";
        private const string K0Variable = "K0";

        public static void Generate(PowerLineTestReportSummary summary, ThreePhaseMeterDevice meter, string fileName)
        {
            // The device info found by the meter's serial number supplies RatedVoltage, which
            // reaches the template through the Info marker.
            var device = VELRENIA.Model.HopeToDevice.GetDeviceInfo(meter.Common.SerialNumber.Value);
            var indices = meter.PowerQualityIndices;
            // The period starts at the first record's date; First and Last throw
            // InvalidOperationException if there are no records.
            summary.StartDate = indices.ProlongedEventStatistics.Records().First().Timestamp.Date;
            // The stop is the midnight after the last record's day, so a record at 09:15 makes the
            // period end at 00:00 the next day.
            summary.StopDate = indices.ProlongedEventStatistics.Records().Last().Timestamp.Date.AddDays(1);
            Generate(summary,
                     new ExtendedInfo
                     {
                         NominalU = device.RatedVoltage,
                     },
                     indices.ProlongedEventStatistics.VoltageDeviations,
                     indices.ProlongedEventStatistics.FrequencyDeviations,
                     indices.RandomEventStatistics.OvervoltageSummary,
                     indices.RandomEventStatistics.VoltageFallSummary,
                     indices.RandomEventStatistics.VoltageInterruptionSummary,
                     indices.ProlongedEventStatistics.Durations,
                     indices.ProlongedEventStatistics.K2,
                     indices.ProlongedEventStatistics.K0,
                     fileName);
        }

        public static void Generate(PowerLineTestReportSummary summary,
                                    ExtendedInfo info,
                                    VoltageDeviations u, FrequencyDeviations f,
                                    OvervoltageData overvoltage,
                                    VoltageFallData voltageFall,
                                    VoltageInterruptionData voltageInterruption,
                                    Durations durations, K2 k2, K0 k0, string fileName)
        {
            IWorkbook workbook;
            using (BaseReport.LoadTemplate(TemplateName, out workbook))
            {
                // Voltage passes only if the three phase T2 values sum to zero after rounding to
                // three decimals. Three phases of 0.0002 would each round to 0 alone, but their
                // sum of 0.0006 rounds to 0.001 and fails. Frequency, K2 and K0 each need their
                // own T2 to round to zero and their T1 to be at most 5.
                var conclusion = new PowerLineTestConclusion
                {
                    IsFCorrespond = Math.Round(f.T2, 3) == 0 && f.T1 <= 5,
                    IsUCorrespond = Math.Round(u.T2a + u.T2b + u.T2c, 3) == 0,
                    IsK2Correspond = Math.Round(k2.T2, 3) == 0 && k2.T1 <= 5,
                    IsK0Correspond = Math.Round(k0.T2, 3) == 0 && k0.T1 <= 5,
                };
                // All variables are registered before ApplyMarkers, which reads them when it
                // replaces the template markers.
                var variables = workbook.CreateTemplateMarkersProcessor();
                variables.AddVariable(SummaryVariable, summary);
                variables.AddVariable(ExtendedInfoVariable, info);
                variables.AddVariable(ConclusionVariable, conclusion);
                variables.AddVariable(UDeviationsVariable, u);
                variables.AddVariable(FDeviationsVariable, f);
                // Produces marker names "Overvoltage_U_120" through "Overvoltage_U_180" and,
                // below, "VoltageFall_U_85" through "VoltageFall_U_0", one per level the template
                // shows.
                variables.AddVariable(string.Format("{0}_U_120", OvervoltageVariable), overvoltage.U_120);
                variables.AddVariable(string.Format("{0}_U_140", OvervoltageVariable), overvoltage.U_140);
                variables.AddVariable(string.Format("{0}_U_160", OvervoltageVariable), overvoltage.U_160);
                variables.AddVariable(string.Format("{0}_U_180", OvervoltageVariable), overvoltage.U_180);
                variables.AddVariable(string.Format("{0}_U_85", VoltageFallVariable), voltageFall.U_85);
                variables.AddVariable(string.Format("{0}_U_70", VoltageFallVariable), voltageFall.U_70);
                variables.AddVariable(string.Format("{0}_U_40", VoltageFallVariable), voltageFall.U_40);
                variables.AddVariable(string.Format("{0}_U_10", VoltageFallVariable), voltageFall.U_10);
                variables.AddVariable(string.Format("{0}_U_0", VoltageFallVariable), voltageFall.U_0);
                // Unlike the overvoltage and fall data, the interruption summary is registered
                // whole under one marker name.
                variables.AddVariable(VoltageInterruptionVariable, voltageInterruption);
                variables.AddVariable(DurationsVariable, durations);
                variables.AddVariable(K2Variable, k2);
                variables.AddVariable(K0Variable, k0);

                // Blanks any unregistered markers, then saves and closes the workbook inside the
                // using block.
                variables.ApplyMarkers(UnknownVariableAction.ReplaceBlank);
                workbook.SaveAs(fileName);
                workbook.Close();
            }
        }
    }
}
