/*
 * Shared base for the meter interface sets. It adds an RF object after the Plc and ZigBee objects
 * that DeviceInterfaces creates.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class MeterInterface : DeviceInterfaces
    {
        #region Properties
        public RF RF { get; }
        #endregion
        internal MeterInterface(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            RF = AddChild(new RF(device, properties));
        }
    }
}
