/*
 * Describes the power quality journal tab: a sheet over rows built from bit-mask event records,
 * with a localized tab name and headings for the shared base columns.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class PowerQualitySheet(IReadOnlyList<PowerQualityReportRecord> records)
        : Sheet<PowerQualityReportRecord>(records)
    {
        public override string Name => Resources.JournalOfPowerQuallity;

        protected override string GetHeadByPropertyName(string propertyName)
        {
            // Only the nine base properties have cases, because PowerQualityReportRecord adds
            // none. EventCode and EventDescription come straight from the bit-mask record. Any
            // other name throws NotImplementedException, with the name filled into the
            // PropertyHeaderNotFound message.
            return propertyName switch
            {
                nameof(PowerQualityReportRecord.Owner) => Resources.Device,
                nameof(PowerQualityReportRecord.DateTime) => Resources.DateAndTime,
                nameof(PowerQualityReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(PowerQualityReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(PowerQualityReportRecord.EventDescription) => Resources.Event,
                nameof(PowerQualityReportRecord.EventCode) => Resources.EventCode,
                nameof(PowerQualityReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(PowerQualityReportRecord.Index) => Resources.Index,
                nameof(PowerQualityReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }
    }
}
