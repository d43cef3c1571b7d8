/*
 * Diagnostics text for the report; its strings start null, not dashed.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class DiagnosticsData
{
    public string? WorkingTime
    {
        get; set;
    }
    public string? TimeFromReset
    {
        get; set;
    }
    public string? MeterState
    {
        get; set;
    }
}
