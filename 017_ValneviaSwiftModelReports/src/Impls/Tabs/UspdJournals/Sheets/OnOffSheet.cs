/*
 * On/off journal tab, reusing the event sheet's headings and supplying only the localized tab
 * name.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class OnOffSheet(IReadOnlyList<EventReportRecord> records) : EventSheet(records)
    {
        public override string Name => Resources.JournalOfOnOff;
    }
}
