/*
 * Packed two-byte ZigBee frame header that carries only the remote node's 16-bit address.
 */
using System.Runtime.InteropServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.ZigBee
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct FrameRemoteNode // { uint16_t Address }
    {
        public readonly ushort Address;
    }
}
