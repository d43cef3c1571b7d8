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
    }
}
