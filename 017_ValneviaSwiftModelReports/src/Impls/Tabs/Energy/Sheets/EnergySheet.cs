/*
 * Describes the current-values sheet for EnergyReportRecord rows and supplies its column headings
 * by property name. EnergyByLastPeriodSheet inherits both.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Sheets;

public class EnergySheet : Sheet<EnergyReportRecord>
{
    /// <summary>
    /// Overridden again by EnergyByLastPeriodSheet to name the last-period sheet.
    /// </summary>
    public override string Name { get; } = Resources.AtThisMoment;

    public EnergySheet(IReadOnlyList<EnergyReportRecord> records) : base(records)
    {
    }

    /// <summary>
    /// Returns the device, parameter, sum and four tariff headings. An unknown property name throws
    /// NotImplementedException carrying that name, so a new record property needs a matching case.
    /// </summary>
    protected override string GetHeadByPropertyName(string propertyName)
    {
        return propertyName switch
        {
            nameof(EnergyReportRecord.DeviceName) => Resources.Device,
            nameof(EnergyReportRecord.Name) => Resources.Parameter,
            nameof(EnergyReportRecord.T) => Resources.Summ,
            nameof(EnergyReportRecord.T1) => Resources.Tariff + " 1",
            nameof(EnergyReportRecord.T2) => Resources.Tariff + " 2",
            nameof(EnergyReportRecord.T3) => Resources.Tariff + " 3",
            nameof(EnergyReportRecord.T4) => Resources.Tariff + " 4",
            _ => throw new System.NotImplementedException(string.Format(Resources.PropertyHeaderNotFound, propertyName))
        };
    }
}
