/*
 * Packed four-byte ZigBee send status: a 16-bit status, then a 16-bit ZigBee address, the same
 * layout as SendFrameResult.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct SendFrameToRemoteNodeResult
    {
        public readonly ushort Status;
        public readonly ushort ZigBeeAddress;
    }
}
