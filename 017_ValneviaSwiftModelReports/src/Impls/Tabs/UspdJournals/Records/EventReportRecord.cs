/*
 * Report row for event journal entries, used by every sheet derived from EventSheet.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.Spodus.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class EventReportRecord(EventRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
