/*
 * Pairs a channel with the devices belonging to it, keeping both exactly as passed to the
 * constructor and exposing them read-only.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core
{
    public class ModelChannel
    {
        private readonly Channel _channel;
        private readonly IEnumerable<Device> _devices;

        public ModelChannel(Channel channel, IEnumerable<Device> devices)
        {
            _channel = channel;
            _devices = devices;
        }

        public Channel Channel => _channel;

        public IEnumerable<Device> Devices => _devices;
    }
}
