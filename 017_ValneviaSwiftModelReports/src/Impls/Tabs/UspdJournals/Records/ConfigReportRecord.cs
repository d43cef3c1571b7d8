/*
 * Report row for configuration journal entries, taking event code and description from the
 * configuration record.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.Spodus.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class ConfigReportRecord(ConfigRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
