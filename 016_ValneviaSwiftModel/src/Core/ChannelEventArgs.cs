/*
 * Event data that carries the Channel an event concerns; only this assembly can create it.
 */
using System;
using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core
{
    public class ChannelEventArgs : EventArgs
    {
        public Channel Channel { get; }

        internal ChannelEventArgs(Channel channel)
        {
            Channel = channel;
        }
    }
}
