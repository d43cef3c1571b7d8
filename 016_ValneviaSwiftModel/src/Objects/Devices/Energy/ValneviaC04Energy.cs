/*
 * Adds nothing to ValneviaC04C07Energy; it gives one meter variant its own type and forwards
 * construction unchanged.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Energy
{
    public class ValneviaC04Energy : ValneviaC04C07Energy
    {
        internal ValneviaC04Energy(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
        }
    }
}
