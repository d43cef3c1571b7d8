/*
 * Report row for time correction entries; internal, unlike the other row types, and it adds no
 * columns.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    internal class TimeCorrectionReportRecord(TimeCorrectionRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
