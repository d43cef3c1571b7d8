/*
 * Describes one property of an object definition: identity, type data, unit, enumeration, default
 * and limit values, access right, OPC mapping, tags, ranges and protocol specifications.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Data.Space;

public interface IPropertyDefinition {
    int ID { get; }
    int BaseID { get; }
    string Name { get; }
    string Description { get; }

    PropertyType Type { get; }
    /// <summary>
    /// A runtime System.Type, separate from the PropertyType and PropertyValueType enums.
    /// </summary>
    Type TypeOfValue { get; }
    PropertyValueType ValueType { get; }
    PropertyValueCategory ValueCategory { get; }
    IMeasureUnit Unit { get; }

    IEnumDefinition ValueEnum { get; }

    /// <summary>
    /// Typed as object, so callers must unbox or cast it.
    /// </summary>
    object DefaultValue { get; }
    double MinValue { get; }
    double MaxValue { get; }

    string ConstraintSet { get; }

    AccessRight AccessRight { get; }

    IOpcPropertyDefinition OpcProperty { get; }

    IEnumerable<ITag> Tags { get; }

    IEnumerable<IValueRange> Ranges { get; }

    IEnumerable<IProtocolSpecification> ProtocolSpecifications { get; }

    int SortGroup { get; }
}
