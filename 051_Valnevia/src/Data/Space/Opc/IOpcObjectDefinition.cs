/*
 * Read-only description of one OPC object type: its IDs, names, count limits, property
 * definitions, and links to parent and child definitions.
 */
using System.Collections.Generic;

namespace Valnevia.Data.Space.Opc;

public interface IOpcObjectDefinition
{
    int ID { get; }
    ObjectType Type { get; }
    string Name { get; }
    string PrintName { get; }
    int UserID { get; }
    int MaxNum { get; }
    int MinNum { get; }
    IReadOnlyList<IOpcPropertyDefinition> Properties { get; }
    /// <summary>
    /// Parents and Children hold the same interface, so definitions link up and down a hierarchy.
    /// </summary>
    IReadOnlyList<IOpcObjectDefinition> Parents { get; }
    IReadOnlyList<IOpcObjectDefinition> Children { get; }
}
