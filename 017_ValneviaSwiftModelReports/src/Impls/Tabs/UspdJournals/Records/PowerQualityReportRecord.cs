/*
 * Report row built from a bit-mask event record, shown on the power quality sheet.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class PowerQualityReportRecord(BitMaskEventRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    { }
}
