/*
 * Root of the interface tree: the constructor builds Plc, then ZigBee, from the shared property
 * map, and derived classes add further interface objects once it has run.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class DeviceInterfaces : BaseObject
    {
        #region Properties
        public Plc Plc { get; }

        public ZigBee ZigBee { get; }

        /// <summary>
        /// Exposes the Children collection as it is, rather than a fixed list of the two properties
        /// above.
        /// </summary>
        public IEnumerable<BaseObject> AllInterfaces
        {
            get { return Children; }
        }

        #endregion

        internal DeviceInterfaces(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Plc = AddChild(new Plc(device, properties));
            ZigBee = AddChild(new ZigBee(device, properties));
        }
    }
}
