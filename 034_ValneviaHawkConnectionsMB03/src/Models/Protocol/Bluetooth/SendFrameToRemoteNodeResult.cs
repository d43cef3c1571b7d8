/*
 * Packed three-byte Bluetooth send result: a 16-bit status first, then the connection-handle byte,
 * with no padding between them.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	readonly struct SendFrameToRemoteNodeResult
    {
        public readonly ushort Status;
        public readonly byte ConnectionHandle;
    }
}
