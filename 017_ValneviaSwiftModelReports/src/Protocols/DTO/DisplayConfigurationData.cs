/*
 * Both required properties must be set in the object initializer of every instance.
 */
namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class DisplayConfigurationData
{
    public required string Manual
    {
        get; init;
    }

    public required string Auto
    {
        get; init;
    }

    public DisplayConfigurationData()
    {
    }
}
