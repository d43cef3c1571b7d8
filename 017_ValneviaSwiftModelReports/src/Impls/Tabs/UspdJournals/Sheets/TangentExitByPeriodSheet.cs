/*
 * Describes the tab for tangent exit on billing period entries. It is a sheet over
 * TangentExitOnBillingPeriodReportRecord rows and is separate from TangensSheet, which shows plain
 * event rows under the reactive power title.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class TangentExitByPeriodSheet(
        IReadOnlyList<TangentExitOnBillingPeriodReportRecord> records
    ) : Sheet<TangentExitOnBillingPeriodReportRecord>(records)
    {
        protected override string GetHeadByPropertyName(string propertyName)
        {
            // The nine cases match the base record's properties, because this row type adds none.
            // Unknown names throw NotImplementedException with the name in the
            // PropertyHeaderNotFound message.
            return propertyName switch
            {
                nameof(TangentExitOnBillingPeriodReportRecord.Owner) => Resources.Device,
                nameof(TangentExitOnBillingPeriodReportRecord.DateTime) => Resources.DateAndTime,
                nameof(TangentExitOnBillingPeriodReportRecord.SerialNumber) => Resources.SerialNumber,
                nameof(TangentExitOnBillingPeriodReportRecord.Address) => Resources.NetworkAddressOfMeter,
                nameof(TangentExitOnBillingPeriodReportRecord.EventDescription) => Resources.Event,
                nameof(TangentExitOnBillingPeriodReportRecord.EventCode) => Resources.EventCode,
                nameof(TangentExitOnBillingPeriodReportRecord.RunningTime) => Resources.WorkingTime,
                nameof(TangentExitOnBillingPeriodReportRecord.Index) => Resources.Index,
                nameof(TangentExitOnBillingPeriodReportRecord.Season) => Resources.Season,
                _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
            };
        }

        /// <summary>
        /// Name is declared after the heading method here, unlike the other sheets. Member order
        /// has no effect on the override.
        /// </summary>
        public override string Name => Resources.JournalOfTangentExitOnPeriod;
    }
}
