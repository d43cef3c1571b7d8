/*
 * Immutable pair of a protocol name and its specification text, set once by the constructor;
 * PropertyDefinition holds a sequence of these.
 */
using Valnevia.Data;

namespace Valnevia.Space.Dictionary
{
    public class ProtocolSpecification : IProtocolSpecification
    {
        public ProtocolSpecification(string protocol, string specification)
        {
            Protocol = protocol;
            Specification = specification;
        }
        public string Protocol { get; }
        public string Specification { get; }
    }
}
