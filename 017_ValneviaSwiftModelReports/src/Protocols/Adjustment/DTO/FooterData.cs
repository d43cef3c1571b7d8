/*
 * Serializable holder of optional strings for a protocol footer: a conclusion, plus a position and
 * name for the report maker and for three further people.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.Adjustment.DTO;

[Serializable]
public class FooterData
{
    public string? Conclusion { get; set; }
    public string? ReportMakerPosition { get; set; }
    public string? ReportMakerName { get; set; }
    public string? FirstPosition { get; set; }
    public string? FirstName { get; set; }
    public string? SecondPosition { get; set; }
    public string? SecondName { get; set; }
    public string? ThirdPosition { get; set; }
    public string? ThirdName { get; set; }
}
