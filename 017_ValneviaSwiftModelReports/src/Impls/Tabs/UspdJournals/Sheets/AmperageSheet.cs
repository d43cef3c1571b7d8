/*
 * Reuses the EventSheet layout for event records and changes only the sheet name, to the amperage
 * journal title.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets;

class AmperageSheet : EventSheet
{
   public AmperageSheet(IReadOnlyList<EventReportRecord> records) : base(records)
   {}

   public override string Name => Resources.JournalOfAmperage;
}
