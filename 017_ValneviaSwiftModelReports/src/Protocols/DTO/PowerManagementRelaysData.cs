/*
 * Relay state for the report; the constructor dashes every string, leaving the IsEnabed flag
 * false.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class PowerManagementRelaysData
{
    public PowerManagementRelaysData()
    {
        FillerHelper.FillStringPropertyWithDash(this);
    }

    /// <summary>
    /// Not a string, so the dash fill leaves it at false.
    /// </summary>
    public bool IsEnabed
    {
        get; set;
    }

    public string ?Enable
    {
        get; set;
    }

    public string? LocalControl
    {
        get; set;
    }

    public string? StateABC
    {
        get; set;
    }

    public string? StateA
    {
        get; set;
    }

    public string? StateB
    {
        get; set;
    }

    public string? StateC
    {
        get; set;
    }


}
