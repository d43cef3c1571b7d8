/*
 * Energy readings as text, totals and per phase, each starting as "-" because the constructor runs
 * FillerHelper.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class EnergyData
{
    /// <summary>
    /// Public constructor, unlike ElectricityMeteringData's internal one; any property the caller
    /// never sets keeps the dash.
    /// </summary>
    public EnergyData()
    {
        FillerHelper.FillStringPropertyWithDash(this);
    }

    public string ?Psum
    {
        get; set;
    }

    public string? PA
    {
        get; set;
    }

    public string? PB
    {
        get; set;
    }

    public string? PC
    {
        get; set;
    }

    public string ?PIsum
    {
        get; set;
    }

    public string? PIA
    {
        get; set;
    }

    public string? PIB
    {
        get; set;
    }

    public string? PIC
    {
        get; set;
    }

    public string? Qsum
    {
        get; set;
    }

    public string ?QIsum
    {
        get; set;
    }
}
