/*
 * Describes the communication journal tab: a sheet over communication report rows that supplies
 * its localized tab name and maps each row property name to a localized column heading.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class CommunicationSheet(IReadOnlyList<CommunicationReportRecord> records)
        : Sheet<CommunicationReportRecord>(records)
    {
        public override string Name => Resources.JournalOfCommunication;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Owner holds the owner serial number but is headed as the device. ClientAddress is
            // the only heading beyond the shared set. A property name with no case throws
            // NotImplementedException carrying that name, so a property added to
            // CommunicationReportRecord needs a case here before its heading is requested.
            return propertyName switch
            {
                nameof(CommunicationReportRecord.Owner) => Resources.Device,
                nameof(CommunicationReportRecord.DateTime) => Resources.DateAndTime,
                nameof(CommunicationReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(CommunicationReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(CommunicationReportRecord.EventDescription) => Resources.Event,
                nameof(CommunicationReportRecord.EventCode) => Resources.EventCode,
                nameof(CommunicationReportRecord.ClientAddress) => Resources.ClientAddress,
                nameof(CommunicationReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(CommunicationReportRecord.Index) => Resources.Index,
                nameof(CommunicationReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
