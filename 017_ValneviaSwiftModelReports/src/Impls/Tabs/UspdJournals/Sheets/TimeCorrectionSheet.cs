/*
 * Describes the time correction log tab: a sheet over the internal TimeCorrectionReportRecord
 * rows, giving the tab name and headings for the shared base columns.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class TimeCorrectionSheet(IReadOnlyList<TimeCorrectionReportRecord> records)
        : Sheet<TimeCorrectionReportRecord>(records)
    {
        /// <summary>
        /// The TimeCorrectionLog resource names this tab, rather than a JournalOf resource like the
        /// other sheets.
        /// </summary>
        public override string Name => Resources.TimeCorrectionLog;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Time correction rows carry no extra fields, so only the base properties get
            // headings. DateTime is the timestamp with milliseconds followed by the UTC offset.
            // Unknown names throw NotImplementedException.
            return propertyName switch
            {
                nameof(TimeCorrectionReportRecord.Owner) => Resources.Device,
                nameof(TimeCorrectionReportRecord.DateTime) => Resources.DateAndTime,
                nameof(TimeCorrectionReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(TimeCorrectionReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(TimeCorrectionReportRecord.EventDescription) => Resources.Event,
                nameof(TimeCorrectionReportRecord.EventCode) => Resources.EventCode,
                nameof(TimeCorrectionReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(TimeCorrectionReportRecord.Index) => Resources.Index,
                nameof(TimeCorrectionReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
