using Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
	/// <summary>
	/// Two bytes in total. ChannelId is a byte-sized enum, so it adds no padding.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct FrameRemoteNode
    {
        public readonly byte ConnectionHandle;
        public readonly BtChannelId  ChannelId;

        /// <summary>
        /// Head of a frame to a meter: the data (its length goes in the frame header) travels over
        /// the transparent channel.
        /// </summary>
        public FrameRemoteNode(byte connectionHandle, int dataLength)
        {
            ConnectionHandle = connectionHandle;
            ChannelId = BtChannelId.TransparentChannel;
        }
    }
}
