/*
 * Event threshold limits as text, one H and L pair per measured quantity, dashed by the
 * constructor and filled by ThresholdsDataFactory.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class ThresholdsData
{
    /// <summary>
    /// Names matter: the factory picks properties whose names contain a prefix such as Ua, Psum or
    /// T and demands exactly two, its H and L; a new property containing a used prefix, e.g.
    /// Temperature, would make it throw.
    /// </summary>
    public ThresholdsData()
    {
        FillerHelper.FillStringPropertyWithDash(this);
    }

    /// <summary>
    /// Set to true once any monitored register has defined actions.
    /// </summary>
    public bool IsEnabled
    {
        get; set;
    }

    public string ?UaH
    {
        get; set;
    }

    public string ?UaL
    {
        get; set;
    }

    public string ?UbH
    {
        get; set;
    }

    public string ?UbL
    {
        get; set;
    }

    public string ?UcH
    {
        get; set;
    }

    public string ?UcL
    {
        get; set;
    }

    public string? PsumH
    {
        get; set;
    }

    public string? PsumL
    {
        get; set;
    }


    public string ?PaH
    {
        get; set;
    }

    public string ?PaL
    {
        get; set;
    }

    public string ?PbH
    {
        get; set;
    }

    public string? PbL
    {
        get; set;
    }

    public string ?PcH
    {
        get; set;
    }

    public string ?PcL
    {
        get; set;
    }



    public string ?IaH
    {
        get; set;
    }

    public string ?IaL
    {
        get; set;
    }

    public string ?IbH
    {
        get; set;
    }

    public string ?IbL
    {
        get; set;
    }

    public string ?IcH
    {
        get; set;
    }

    public string ?IcL
    {
        get; set;
    }


    public string ?IDH
    {
        get; set;
    }

    public string ?IDL
    {
        get; set;
    }

    public string? TH
    {
        get; set;
    }

    public string? TL
    {
        get; set;
    }
}
