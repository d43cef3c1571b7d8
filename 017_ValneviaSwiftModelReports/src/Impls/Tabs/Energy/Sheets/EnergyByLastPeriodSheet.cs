/*
 * Reuses EnergySheet's headings and record type for the last-period rows and changes only the
 * sheet name.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Sheets;

public class EnergyByLastPeriodSheet : EnergySheet
{
    public override string Name { get; } = Resources.AtTheEndOfLastBillingPeriod;

    public EnergyByLastPeriodSheet(IReadOnlyList<EnergyReportRecord> records) : base(records)
    {
    }
}
