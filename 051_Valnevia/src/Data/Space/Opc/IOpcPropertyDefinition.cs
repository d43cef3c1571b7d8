/*
 * Read-only description of one OPC property: its value type, optional enum, default value, access
 * right, visibility and numeric limits.
 */
namespace Valnevia.Data.Space.Opc;

public interface IOpcPropertyDefinition
{
    int ID { get; }
    string Name { get; }
    string Description { get; }
    PropertyAccessRight AccessRight { get; }
    object DefaultValue { get; }
    PropertyValueType ValueType { get; }
    IEnumDefinition ValueEnum { get; }
    bool Editable { get; }
    bool Required { get; }
    double MaxValue { get; }
    double MinValue { get; }
    /// <summary>
    /// MaxValue and MinValue are doubles whatever ValueType is, and each has its own paired flag.
    /// </summary>
    bool UseMax { get; }
    bool UseMin { get; }
    bool Protected { get; }
    PropertyVisibility Visibility { get; }
}
