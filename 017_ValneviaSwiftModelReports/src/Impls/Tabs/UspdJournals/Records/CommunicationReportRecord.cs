/*
 * Report row for communication journal entries: the shared columns plus the record's client
 * address.
 */
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records
{
    public class CommunicationReportRecord(CommunicationRecord r)
        : BaseUspdReportRecord(r, r.EventCode, r.EventDescription)
    {
        public string ClientAddress { get; set; } = r.ClientAddress;
    }
}
