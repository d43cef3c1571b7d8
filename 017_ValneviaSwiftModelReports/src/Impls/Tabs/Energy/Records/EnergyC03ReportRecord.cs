/*
 * Holds one row of the C03b sheet: the device, the parameter name, a total, eight tariff values
 * and three phase values, each divided by 1000 when constructed.
 */
namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;

public class EnergyC03ReportRecord
{
    /// <summary>
    /// Divisor applied to every numeric argument, so a reading of 12345 is stored as 12.345.
    /// </summary>
    private const int kW = 1000;

    public EnergyC03ReportRecord(
        string? deviceName,
        string? name,
        double t,
        double t1,
        double t2,
        double t3,
        double t4,
        double t5,
        double t6,
        double t7,
        double t8,
        double tA,
        double tB,
        double tC
    )
    {
        DeviceName = deviceName;
        Name = name;
        T = t / kW;
        T1 = t1 / kW;
        T2 = t2 / kW;
        T3 = t3 / kW;
        T4 = t4 / kW;
        T5 = t5 / kW;
        T6 = t6 / kW;
        T7 = t7 / kW;
        T8 = t8 / kW;
        TA = tA / kW;
        TB = tB / kW;
        TC = tC / kW;
    }

    /// <summary>
    /// Leaves all properties null, producing the blank separator row between device blocks.
    /// </summary>
    public EnergyC03ReportRecord()
    {
    }

    public string? DeviceName { get; }
    public string? Name { get; }
    public double? T { get; }
    public double? T1 { get; }
    public double? T2 { get; }
    public double? T3 { get; }
    public double? T4 { get; }
    public double? T5 { get; }
    public double? T6 { get; }
    public double? T7 { get; }
    public double? T8 { get; }
    public double? TA { get; }
    public double? TB { get; }
    public double? TC { get; }
}
