/*
 * One enumeration entry: dictionary ID, OPC numeric value, display text and description.
 */
namespace Valnevia.Data.Space;

public interface IEnumValue {
    int ID { get; }
    int OPCValue { get; }
    string Value { get; }
    string ValueDescription { get; }
    // [НЕ ИСПОЛЬЗУЕТСЯ]
    string ValueController { get; }
}
