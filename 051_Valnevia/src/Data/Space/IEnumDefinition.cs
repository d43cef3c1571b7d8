/*
 * A named enumeration from the dictionary, holding its list of IEnumValue entries.
 */
using System.Collections.Generic;

namespace Valnevia.Data.Space;

public interface IEnumDefinition {
    int ID { get; }
    string Name { get; }
    IList<IEnumValue> Values { get; }
}
