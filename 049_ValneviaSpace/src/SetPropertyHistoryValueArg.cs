/*
 * Argument for writing one historical property value. The constructor is private, so construction
 * always goes through Create and the owner null check always runs.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public sealed class SetPropertyHistoryValueArg
{
    public static SetPropertyHistoryValueArg Create(ISpaceObject owner, PropertyType property, object value, 
        DateTimeOffset timestamp)
    {
        return new SetPropertyHistoryValueArg(owner, property, value, timestamp);
    }
    private SetPropertyHistoryValueArg(ISpaceObject owner, PropertyType property, object value, DateTimeOffset timestamp)
    {
        // A null owner throws ArgumentNullException; value is not checked and may be null.
        Owner = owner ?? throw new ArgumentNullException(nameof(owner)); 
        Property = property;
        Value = value;
        // Timestamp is required here, unlike SetPropertyValueArg, where it is optional.
        Timestamp = timestamp;
    }

    public ISpaceObject Owner { get; }
    public PropertyType Property { get; }
    public object Value { get; }
    public DateTimeOffset Timestamp { get; }
}
