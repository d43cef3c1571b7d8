/*
 * Turns a meter statistics model into fixed string fields for a report template, with each number
 * formatted to three decimals. The factory validates the expected record counts first and then
 * picks individual metrics by identity. Phase B and C fields are filled only for a six-record
 * voltage list, so for two records they stay null.
 */
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.CalculatedStatistics;
using System;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Report
{
    public class StatistcsReportModel
    {
        private StatistcsReportModel() { }

        public static StatistcsReportModel Of(MeterStatisticsReportModel source)
        {

            var stat = new StatistcsReportModel();

            // Two voltage records are taken to mean phase A only, with a negative and a positive
            // entry; six records cover phases A, B and C.
            var is2Phase = source.RecordsVoltage.Count == 2;
            var is6Phase = source.RecordsVoltage.Count == 6;

            // Anything other than exactly four frequency records and two or six voltage records
            // throws before any field is set, so a partly filled model is never returned.
            if (source.RecordsFrequency.Count != 4 || (!is2Phase && !is6Phase))
            {
                throw new Exception("Неожиданное кол-во записей в списке статистик");
            }

            // First throws if a metric is missing, and reading Value throws if the selected result
            // is empty. "F3" uses the current culture, so 229.8 becomes "229.800", or "229,800"
            // where a comma is the decimal separator.
            stat.UaMeasureNeg = source.RecordsVoltage.First(r => r.Metric == Metrics.UAMeasureNeg).MeasurementResult!.Value.ToString("F3");
            stat.UaMeasurePos = source.RecordsVoltage.First(r => r.Metric == Metrics.UAMeasurePos).MeasurementResult!.Value.ToString("F3");
            // Each phase's T2 value is read from its negative-deviation record, not from the
            // positive one.
            stat.UaT2 = source.RecordsVoltage.First(r => r.Metric == Metrics.UAMeasureNeg).T2!.Value.ToString("F3");
            if (is6Phase)
            {
                stat.UbMeasureNeg = source.RecordsVoltage.First(r => r.Metric == Metrics.UBMeasureNeg).MeasurementResult!.Value.ToString("F3");
                stat.UbMeasurePos = source.RecordsVoltage.First(r => r.Metric == Metrics.UBMeasurePos).MeasurementResult!.Value.ToString("F3");
                stat.UbT2 = source.RecordsVoltage.First(r => r.Metric == Metrics.UBMeasureNeg).T2!.Value.ToString("F3");

                stat.UcMeasureNeg = source.RecordsVoltage.First(r => r.Metric == Metrics.UCMeasureNeg).MeasurementResult!.Value.ToString("F3");
                stat.UcMeasurePos = source.RecordsVoltage.First(r => r.Metric == Metrics.UCMeasurePos).MeasurementResult!.Value.ToString("F3");
                stat.UcT2 = source.RecordsVoltage.First(r => r.Metric == Metrics.UCMeasureNeg).T2!.Value.ToString("F3");
            }

            // Values come from three different records: FT1 from the T1 of F_T1, FnbMeasure and
            // FT2 from F_T2, and FnmMeasure from the measurement of F_I.
            stat.FT1 = source.RecordsFrequency.First(r => r.Metric == Metrics.F_T1).T1!.Value.ToString("F3");
            stat.FnbMeasure = source.RecordsFrequency.First(r => r.Metric == Metrics.F_T2).MeasurementResult!.Value.ToString("F3");
            stat.FnmMeasure = source.RecordsFrequency.First(r => r.Metric == Metrics.F_I).MeasurementResult!.Value.ToString("F3");
            stat.FT2 = source.RecordsFrequency.First(r => r.Metric== Metrics.F_T2).T2!.Value.ToString("F3");
            return stat;
        }

        public string UaMeasureNeg { get; set; }
        public string UaMeasurePos { get; set; }
        public string UaT2 { get; set; }

        public string UbMeasureNeg { get; set; }
        public string UbMeasurePos { get; set; }
        public string UbT2 { get; set; }

        public string UcMeasureNeg { get; set; }
        public string UcMeasurePos { get; set; }
        public string UcT2 { get; set; }

        public string FnbMeasure { get; set; }
        public string FnmMeasure { get; set; }
        public string FT1 { get; set; }
        public string FT2 { get; set; }

    }
}
