/*
 * Report row for relay blocker journal entries, adding nothing beyond the shared base columns.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class RelayBlockerReportRecord(RelayBlockerRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
