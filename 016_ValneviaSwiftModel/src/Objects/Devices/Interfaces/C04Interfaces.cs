/*
 * Extends the meter interface set with an RS485 object, built after the base constructors have
 * added Plc, ZigBee and RF from the same property map.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class C04Interfaces : MeterInterface
    {
        #region Properties
        public RS485 RS485 { get; }
        #endregion
        internal C04Interfaces(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            RS485 = AddChild(new RS485(device, properties));
        }
    }
}
