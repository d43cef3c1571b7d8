/*
 * Describes the C03b sheet, whose rows are the wider C03b records. Its name joins two resource
 * strings with a space, and its column headings are chosen by record property name.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Sheets;

public class EnergyC03Sheet : Sheet<EnergyC03ReportRecord>
{
    public override string Name { get; } = Resources.AtThisMoment + " " + Resources.C03B;

    public EnergyC03Sheet(IReadOnlyList<EnergyC03ReportRecord> records) : base(records)
    {
    }

    /// <summary>
    /// Maps a property name to its localized heading. T is the sum column; T1 to T8 are tariff
    /// columns, numbered by appending the digit to the tariff text; TA to TC are the phase columns.
    /// Any other name throws NotImplementedException with the name formatted into the message, so a
    /// property added to the record needs a case here.
    /// </summary>
    protected override string GetHeadByPropertyName(string propertyName)
    {
        return propertyName switch
        {
            nameof(EnergyC03ReportRecord.DeviceName) => Resources.Device,
            nameof(EnergyC03ReportRecord.Name) => Resources.Parameter,
            nameof(EnergyC03ReportRecord.T) => Resources.Summ,
            nameof(EnergyC03ReportRecord.T1) => Resources.Tariff + " 1",
            nameof(EnergyC03ReportRecord.T2) => Resources.Tariff + " 2",
            nameof(EnergyC03ReportRecord.T3) => Resources.Tariff + " 3",
            nameof(EnergyC03ReportRecord.T4) => Resources.Tariff + " 4",
            nameof(EnergyC03ReportRecord.T5) => Resources.Tariff + " 5",
            nameof(EnergyC03ReportRecord.T6) => Resources.Tariff + " 6",
            nameof(EnergyC03ReportRecord.T7) => Resources.Tariff + " 7",
            nameof(EnergyC03ReportRecord.T8) => Resources.Tariff + " 8",
            nameof(EnergyC03ReportRecord.TA) => Resources.PhaseA,
            nameof(EnergyC03ReportRecord.TB) => Resources.PhaseB,
            nameof(EnergyC03ReportRecord.TC) => Resources.PhaseC,
            _ => throw new System.NotImplementedException(
                string.Format(
                    Resources.PropertyHeaderNotFound,
                    propertyName
                )
            ),
        };
    }
}
