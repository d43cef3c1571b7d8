/*
 * Argument for writing one current property value, built only through Create, which forwards to
 * the private constructor.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public class SetPropertyValueArg
{
    public static SetPropertyValueArg Create(ISpaceObject owner, PropertyType property, object value, 
        DateTimeOffset? timestamp = null)
    {
        return new SetPropertyValueArg(owner, property, value, timestamp);
    }
    private SetPropertyValueArg(ISpaceObject owner, PropertyType property, object value, DateTimeOffset? timestamp)
    {
        // A null owner throws ArgumentNullException; value is not checked and may be null.
        Owner = owner ?? throw new ArgumentNullException(nameof(owner)); 
        Property = property;
        Value = value;
        // Kept nullable: Create passes null when the caller omits a timestamp.
        Timestamp = timestamp;
    }

    public ISpaceObject Owner { get; }
    public PropertyType Property { get; }
    public object Value { get; }
    public DateTimeOffset? Timestamp { get; }
}
