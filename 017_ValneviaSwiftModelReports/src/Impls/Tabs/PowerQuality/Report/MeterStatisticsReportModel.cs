/*
 * Computes power-quality statistics for one meter over a period and exposes them as four
 * pre-filtered lists. The calculation runs once in the constructor from the meter's daily
 * statistics profile and voltage event log. After that, every exposed property reads from the
 * stored result or from those lists.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.CalculatedStatistics;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.CalculatedVoltageEvent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Report
{
    public abstract class MeterStatisticsReportModel
    {
        private readonly StatisticsModel _model;

        protected MeterStatisticsReportModel(Device meter, DateTime from, DateTime to)
        {
            var pq = PowerQualityHelper.GetPowerQuality(meter);


            // The calculator receives the requested bounds, but From and To below return the
            // values stored in the result, which may differ from the constructor arguments.
            _model = StatisticsCalculator.CalculateStatistics(
                                            meter.GetFullNameForReport(),
                                            meter.IsPhaseAccount,
                                            pq.DailyStatisticsProfile.Records,
                                            pq.VoltageEventLog.Records,
                                            from,
                                            to);

            // Splitting into frequency and voltage lists here lets consumers such as
            // StatistcsReportModel check counts and look up metrics without filtering again.
            // ToArray freezes each list at construction.
            RecordsFrequency = _model.StatisticRecords.Where(r => r.Metric.IsFrequency()).ToArray();
            RecordsVoltage = _model.StatisticRecords.Where(r => r.Metric.IsVoltage()).ToArray();
            // The event rows are split by their row header into overvoltage and voltage-drop
            // groups.
            RecordsEventsOverVoltage = _model.VoltageEventRecords.Where(r => r.RowHeader.IsOverVoltage()).ToArray();
            RecordsEventsFailVoltage = _model.VoltageEventRecords.Where(r => r.RowHeader.IsFallVoltage()).ToArray();
            Device = meter;
        }

        public bool IsUnable => _model.IsUnable;
        public string DeviceName => _model.DeviceName;
        public Device Device { get; }
        public DateTime From => _model.From;
        public DateTime To => _model.To;
        public IReadOnlyList<StatisticRecord> RecordsFrequency { get; }
        public IReadOnlyList<StatisticRecord> RecordsVoltage { get; }
        public IReadOnlyList<VoltageEventStatRecord> RecordsEventsOverVoltage { get; }
        public IReadOnlyList<VoltageEventStatRecord> RecordsEventsFailVoltage { get; }
    }
}
