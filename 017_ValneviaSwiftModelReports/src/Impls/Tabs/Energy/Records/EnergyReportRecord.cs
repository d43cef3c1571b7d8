/*
 * Holds one row of the current-values and last-period sheets: a total and up to four tariff
 * values, each divided by 1000 on construction.
 */
namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;

public class EnergyReportRecord
{
    private const int kW = 1000;

    public EnergyReportRecord(
        string? deviceName,
        string? name,
        double t,
        double t1,
        double t2,
        double t3,
        double t4
    )
    {
        DeviceName = deviceName;
        Name = name;
        T = t / kW;
        T1 = t1 / kW;
        T2 = t2 / kW;
        T3 = t3 / kW;
        T4 = t4 / kW;
    }

    /// <summary>
    /// Sets only the total, so T1 to T4 stay null and their cells are empty.
    /// </summary>
    public EnergyReportRecord(string? deviceName, string? name, double t)
    {
        DeviceName = deviceName;
        Name = name;
        T = t / kW;
    }

    /// <summary>
    /// All values are null, which gives a blank separator row.
    /// </summary>
    public EnergyReportRecord()
    {
    }

    public string? DeviceName { get; }
    public string? Name { get; }
    public double? T { get; }
    public double? T1 { get; }
    public double? T2 { get; }
    public double? T3 { get; }
    public double? T4 { get; }
}
