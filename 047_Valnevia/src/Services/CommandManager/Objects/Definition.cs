/*
 * Immutable pairing of an integer type code with its name; PropertyDefinition builds on it.
 */
using System;

namespace Valnevia.Services.CommandManager.Objects;

public class Definition
{
    public Definition(
      int type,
      string typeName)
    {
        Type = type;
        TypeName = typeName;
    }

    public int Type { get; }

    public string TypeName { get; }
}
