/*
 * Report row for tangent exit on billing period entries, holding only the shared base columns.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class TangentExitOnBillingPeriodReportRecord(TangentExitOnBillingPeriodRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
