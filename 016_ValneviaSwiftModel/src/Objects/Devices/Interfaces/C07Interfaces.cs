/*
 * Gives this meter type an RS485 object on top of the Plc, ZigBee and RF objects that its base
 * constructors build from the same property map.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class C07Interfaces : MeterInterface
    {
        #region Properties
        public RS485 RS485 { get; }
        #endregion
        internal C07Interfaces(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            RS485 = AddChild(new RS485(device, properties));
        }
    }
}
