/*
 * Converts voltage event statistic rows into string rows for a report table, one per row header.
 * The two public methods choose the overvoltage or the voltage-drop list of a
 * MeterStatisticsReportModel and map each row through the same private factory.
 */
using Valnevia.Swift.Model.Objects.Devices.PowerQuality.CalculatedVoltageEvent;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.PowerQuality.Report
{
    public class VoltageEventReportModel
    {
        public string Header { get; private set; }

        public string Less02 { get; private set; }
        public string Less05 { get; private set; }
        public string Less1 { get; private set; }
        public string Less5 { get; private set; }
        public string Less20 { get; private set; }
        public string Less60 { get; private set; }

        /// <summary>
        /// Select is deferred, so the rows are built each time the result is enumerated.
        /// </summary>
        public static IEnumerable<VoltageEventReportModel> GetOverVotageRecords(MeterStatisticsReportModel source)
            => source.RecordsEventsOverVoltage.Select(Of);

        public static IEnumerable<VoltageEventReportModel> GetFailVoltageRecords(MeterStatisticsReportModel source)
            => source.RecordsEventsFailVoltage.Select(Of);



        /// <summary>
        /// The header is the description text of the row header. Each count is converted with its
        /// default ToString, so the six duration buckets appear as unpadded text.
        /// </summary>
        private static VoltageEventReportModel Of(VoltageEventStatRecord source)
        {
            return new VoltageEventReportModel()
            {
                Header = source.RowHeader.GetDescription(),
                Less02 = source.Less0dot2.ToString(),
                Less05 = source.Less0dot5.ToString(),
                Less1 = source.Less1.ToString(),
                Less5 = source.Less5.ToString(),
                Less20 = source.Less20.ToString(),
                Less60 = source.Less60.ToString()
            };
        }
    }
}
