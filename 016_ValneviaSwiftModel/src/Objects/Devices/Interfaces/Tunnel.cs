/*
 * Wraps two channel settings, stored under different logical names, as parameters of tunnel
 * channel types. Neither has a Changed handler, so both are read and written directly.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class Tunnel : BaseObject
    {
        public TypedParameter<TunnelServerChannel> ServerChannel { get; }

        public TypedParameter<TunnelDeviceChannel> DeviceChannel { get; }

        internal Tunnel(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            // Server channel
            ServerChannel = AddParameter<TunnelServerChannel>(device, properties["CID=1;LN=0.0.128.8.0.255;Att=2"]);

            // Device channel
            DeviceChannel = AddParameter<TunnelDeviceChannel>(device, properties["CID=1;LN=0.0.128.7.0.255;Att=2"]);
        }
    }
}
