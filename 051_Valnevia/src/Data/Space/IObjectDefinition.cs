/*
 * Describes one kind of object in the space dictionary: names, description, OPC number, type and
 * subtype, two property lists, tags, sort group and three relation lists.
 */
using System.Collections.Generic;

namespace Valnevia.Data.Space;

public interface IObjectDefinition {
    int ID { get; }
    string Name { get; }
    string DefaultInstanceName { get; }
    string Description { get; }

    /// <summary>
    /// Null when the definition has no OPC number.
    /// </summary>
    int? OPCNumber { get; }
    ObjectType Type { get; }
    IObjectSubtypeDefinition SubType { get; }
    IReadOnlyList<IPropertyDefinition> Properties { get; }
    IReadOnlyList<IPropertyDefinition> PropertiesStatic { get; }

    IReadOnlyList<ITag> Tags { get; }

    int SortGroup { get; }

    IReadOnlyList<IObjectRelation> Relations { get; }

    IReadOnlyList<IObjectRelation> OriginalRelations { get; }

    IReadOnlyList<IObjectRelation> IncomingRelations { get; }
}
