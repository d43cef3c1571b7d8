/*
 * Adds no members of its own, so this meter type gets only the Plc, ZigBee and RF objects its base
 * constructors create.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class C05Interfaces : MeterInterface
    {
        internal C05Interfaces(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
        }
    }
}
