/*
 * Gives another meter variant its own type, which keeps only the twelve base Energy parameters and
 * adds none.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Energy
{
    public class ValneviaC05Energy : Energy
    {
        internal ValneviaC05Energy(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
        }
    }
}
