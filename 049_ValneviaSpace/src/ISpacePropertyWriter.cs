/*
 * Batch writes of property values: setting current values, setting history values and deleting
 * history values, each call returning an int.
 */
namespace Valnevia.Space;

public interface ISpacePropertyWriter
{
    Task<int> SetPropertiesValuesAsync(IReadOnlyList<SetPropertyValueArg> values,
        CancellationToken cancellation = default);
    Task<int> SetPropertiesHistoryValuesAsync(IReadOnlyList<SetPropertyHistoryValueArg> values,
        CancellationToken cancellation = default);
    Task<int> DeletePropertiesHistoryValuesAsync(IReadOnlyList<DeletePropertyHistoryValueArg> values,
        CancellationToken cancellation = default);
    
}
