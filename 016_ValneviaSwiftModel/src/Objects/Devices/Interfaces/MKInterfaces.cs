/*
 * Builds the interface set for this device type: after the base adds Plc and ZigBee, the
 * constructor adds Ethernet, RS485MK and GSM. The alias lets GSM.GSM name the class even though a
 * property is also called GSM.
 */
using GSM = Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM;

using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class MKInterfaces : DeviceInterfaces
    {
        #region Properties

        public Ethernet Ethernet { get; }

        public RS485MK RS485 { get; }

        public GSM.GSM GSM { get; }

        #endregion

        internal MKInterfaces(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            Ethernet = AddChild(new Ethernet(device, properties));
            RS485 = AddChild(new RS485MK(device, properties));
            GSM = AddChild(new GSM.GSM(device, properties));
        }
    }
}
