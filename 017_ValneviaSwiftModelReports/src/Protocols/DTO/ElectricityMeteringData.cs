/*
 * Metering settings for the report, all carried as text; the constructor dashes every string
 * property, so any the factory leaves unset prints "-".
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class ElectricityMeteringData
{
    /// <summary>
    /// Internal, so only this assembly creates instances; the per-phase IntegrationPeriodA to C are
    /// dashed too.
    /// </summary>
    internal ElectricityMeteringData()
    {
        FillerHelper.FillStringPropertyWithDash(this);
    }

    public string ?IntegrationPeriod
    {
        get; set;
    }

    public string? IntegrationPeriodA { get; set; }
    public string? IntegrationPeriodB { get; set; }
    public string? IntegrationPeriodC { get; set; }

    public string? PowerAveragingTime
    {
        get; set;
    }

    public string? DiscretizationInstant
    {
        get; set;
    }

    public string? MeteringByAbsoluteValue
    {
        get; set;
    }

    public string? AccountingChannel
    {
        get; set;
    }

    public string? TransormCoefI
    {
        get; set;
    }

    public string? TransormCoefU
    {
        get; set;
    }

    public string? SwitchingCircuit
    {
        get; set;
    }
}
