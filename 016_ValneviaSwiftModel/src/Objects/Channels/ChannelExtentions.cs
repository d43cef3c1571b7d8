/*
 * Extension check that counts a channel as RF only when its runtime type is Mb02Channel.
 */
using Grid;

namespace Valnevia.Swift.Model.Objects.Channels
{
    public static class ChannelExtentions
    {
        public static bool IsRfChannel(this Channel channel)
        {
            return channel is Mb02Channel;
        }
    }
}
