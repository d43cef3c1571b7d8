/*
 * Immutable pairing of a parameter address with a display name, both set once by the internal
 * constructor.
 */
using Thread;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects
{
    /// <summary>
    /// параметр для измерителя
    /// </summary>
    public class MeasureParameter
    {

        internal MeasureParameter(ParameterAddress address, string name)
        {
            Address = address;
            Name = name;
        }

        public ParameterAddress Address { get; }

        public string Name { get; }
    }
}
