/*
 * Read-only enum definition holding an ID, a name and a value list, kept as the same list instance
 * the caller passed in.
 */
using Valnevia.Data.Space;
using System.Collections.Generic;

namespace Valnevia.Space.Dictionary
{
    public class EnumDefinition : IEnumDefinition
    {
        public EnumDefinition(int id, string name, IList<IEnumValue> values)
        {
            ID = id;
            Name = name;
            Values = values;
        }

        public int ID { get; }
        public string Name { get; }
        public IList<IEnumValue> Values { get; }
    }
}
