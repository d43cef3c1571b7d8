/*
 * Pairs a property definition with its current value; the value starts as the definition's default
 * and changes through ObjectCommandData.
 */
using Valnevia.Data.Measures;

namespace Valnevia.Services.CommandManager.Objects;

public class ObjectCommandProperty
{
    public ObjectCommandProperty(PropertyDefinition definition, object value)
    {
        Definition = definition;
        Value = value;
    }

    public PropertyDefinition Definition { get; }

    public object Value { get; set; }
}
