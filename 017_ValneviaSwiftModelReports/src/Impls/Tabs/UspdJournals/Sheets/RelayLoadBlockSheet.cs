/*
 * Describes the relay blocker journal tab. It is a sheet over relay blocker report rows, shown
 * under the JournalOfRelayBlocker tab name even though the class name differs, with one heading
 * per shared base column.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class RelayLoadBlockSheet(
        IReadOnlyList<RelayBlockerReportRecord> records
    ) : Sheet<RelayBlockerReportRecord>(records)
    {
        public override string Name => Resources.JournalOfRelayBlocker;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // These headings repeat those of the other base-column sheets, so a wording change for
            // a shared column must be made in each sheet's switch. An unmatched name throws
            // NotImplementedException with the name in the message.
            return propertyName switch
            {
                nameof(RelayBlockerReportRecord.Owner) => Resources.Device,
                nameof(RelayBlockerReportRecord.DateTime) => Resources.DateAndTime,
                nameof(RelayBlockerReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(RelayBlockerReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(RelayBlockerReportRecord.EventDescription) => Resources.Event,
                nameof(RelayBlockerReportRecord.EventCode) => Resources.EventCode,
                nameof(RelayBlockerReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(RelayBlockerReportRecord.Index) => Resources.Index,
                nameof(RelayBlockerReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
