/*
 * Reads current property values of objects through a filter, and value history by property id.
 */
namespace Valnevia.Space;

public interface ISpacePropertiesReader
{
    Task<IReadOnlyList<ISpaceProperty>> GetPropertiesAsync(Guid[] objectIds, PropertiesFilter propertiesFilter,
        CancellationToken cancellation = default);
    Task<IReadOnlyList<ISpacePropertyHistory>> GetPropertiesHistoryAsync(int[] propertiesIds, 
        CancellationToken cancellation = default);
}
