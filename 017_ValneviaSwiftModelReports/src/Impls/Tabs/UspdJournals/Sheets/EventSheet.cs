/*
 * Abstract base for the journal tabs that show plain event rows. It fixes the column headings for
 * EventReportRecord and leaves Name to each subclass, so one heading table serves the impact,
 * on/off, power control, self-diagnostic and other event journals.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal abstract class EventSheet(IReadOnlyList<EventReportRecord> records)
        : Sheet<EventReportRecord>(records)
    {
        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Adding a case here changes the heading in every derived sheet at once. A name
            // without a case throws NotImplementedException.
            return propertyName switch
            {
                nameof(EventReportRecord.Owner) => Resources.Device,
                nameof(EventReportRecord.DateTime) => Resources.DateAndTime,
                nameof(EventReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(EventReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(EventReportRecord.EventDescription) => Resources.Event,
                nameof(EventReportRecord.EventCode) => Resources.EventCode,
                nameof(EventReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(EventReportRecord.Index) => Resources.Index,
                nameof(EventReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }

    }
}
