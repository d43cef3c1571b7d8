/*
 * A second type over ValneviaC04C07Energy with no members of its own, so it reads exactly the same
 * keys.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Energy
{
    public class ValneviaC07Energy : ValneviaC04C07Energy
    {
        internal ValneviaC07Energy(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
        }
    }
}
