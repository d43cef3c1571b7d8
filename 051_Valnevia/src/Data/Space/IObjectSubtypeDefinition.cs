/*
 * Dictionary entry for an ObjectSubtype: name, name mask and OPC minimum number width.
 */
namespace Valnevia.Data.Space;

public interface IObjectSubtypeDefinition {
    ObjectSubtype ID { get; }
    string Name { get; }
    string NameMask { get; }
    int OPCMinNumberWidth { get; }
}
