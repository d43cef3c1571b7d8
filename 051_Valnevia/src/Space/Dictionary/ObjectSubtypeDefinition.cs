/*
 * Immutable record for an object subtype: its ObjectSubtype ID, display name, name mask and
 * minimum OPC number width, all set by the constructor without interpretation.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public class ObjectSubtypeDefinition : IObjectSubtypeDefinition
    {
        public ObjectSubtypeDefinition(ObjectSubtype id, string name, string nameMask, int opcMinNumberWidth)
        {
            ID = id;
            Name = name;
            NameMask = nameMask;
            OPCMinNumberWidth = opcMinNumberWidth;
        }

        public ObjectSubtype ID { get; }
        public string Name { get; }
        public string NameMask { get; }
        public int OPCMinNumberWidth { get; }
    }
}
