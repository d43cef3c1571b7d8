/*
 * Describes one command property: its type code and name, its value type, and the default value
 * that ObjectCommandData seeds it with.
 */
using System;
using Valnevia.Data.Space;

namespace Valnevia.Services.CommandManager.Objects;

public class PropertyDefinition : Definition
{
    public PropertyDefinition(
      int type,
      string typeName,
      PropertyValueType valueType,
      object defaultValue)
    : base(type, typeName)
    {
        ValueType = valueType;
        DefaultValue = defaultValue;
    }

    public PropertyValueType ValueType { get; }

    public object DefaultValue { get; }
}
