/*
 * Power control journal tab; headings come from EventSheet, and only the tab name is set here.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class PowerControlSheet(IReadOnlyList<EventReportRecord> records) : EventSheet(records)
    {
        public override string Name => Resources.JournalOfPowerControl;
    }
}
