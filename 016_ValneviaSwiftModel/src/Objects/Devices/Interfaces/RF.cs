/*
 * Wraps one string parameter, the RF module version, with no handlers or packed data, so its value
 * comes straight from the property map.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class RF : BaseObject
    {
        #region Properties

        public TypedParameter<string> FirmwareVersion { get; }

        #endregion

        internal RF(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            FirmwareVersion = AddParameter<string>(device, properties["CID=1;LN=0.0.128.4.3.255;Att=2"]); // Версия
        }
    }
}
