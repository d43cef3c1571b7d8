/*
 * Power quality by billing period tab. It takes plain event rows, not PowerQualityReportRecord, so
 * its headings come from EventSheet.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class PowerQualityByPeriodSheet(
        IReadOnlyList<EventReportRecord> records
    ) : EventSheet(records)
    {
        public override string Name => Resources.JournalOfPowerQualityByBillingPeriod;
    }
}
