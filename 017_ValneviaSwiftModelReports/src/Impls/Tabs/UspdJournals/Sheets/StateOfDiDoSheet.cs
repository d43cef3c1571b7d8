/*
 * Journal tab named by the JournalOfDiDo resource, over event rows with EventSheet's headings.
 */
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Strings.Properties;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets
{
    internal class StateOfDiDoSheet(IReadOnlyList<EventReportRecord> records) : EventSheet(records)
    {
        public override string Name => Resources.JournalOfDiDo;
    }
}
