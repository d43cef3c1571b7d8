/*
 * Report row for voltage journal entries, adding the voltage value and the dip or overvoltage
 * depth as text.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.Spodus.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class VoltageReportRecord(VoltageRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    {
        public string U { get; } = r.Voltage;
        public string Deepness { get; } = r.Deep;
    }
}
