/*
 * Event data that pairs a channel with a device; it rejects a null device but passes the channel
 * on to the base unchecked.
 */
using System;

namespace Valnevia.Swift.Model.Objects.Channels
{

    public class DeviceEventArgs : Valnevia.Swift.Model.Core.ChannelEventArgs
    {
        public DeviceEventArgs(Channel channel, Device device) : base(channel)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
        }

        public Device Device { get; }
    }
}
